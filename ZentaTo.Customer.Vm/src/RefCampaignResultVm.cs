/*
 * Returns a message, a decimal amount, a currency string and a terms URL as plain values.
 */
namespace ZentaTo.Customer.Vm
{
    public class RefCampaignResultVm
    {
        public string Message { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string TermsUrl { get; set; }
    }
}
