/*
 * Extends ConfigBase with a currency id, ISO code and symbol, a P2Pv3 flag, and terms and FAQ
 * URLs.
 */
namespace ZentaTo.Customer.Core.Model.Sync
{
    public class Config : ConfigBase
    {
        public int Currency { get; set; }
        public string isocode { get; set; }
        public string Symbol { get; set; }
        public bool P2Pv3 { get; set; }
        public string TermsUrl { get; set; }
        public string FaqsUrl { get; set; }
    }
}
