/*
 * Client configuration that adds feature flags for referrals, wallet, autopay, people search, cash
 * out and recharge, plus a contact phone number.
 */
namespace ZentaTo.Customer.Core.Model.Sync
{
    public class ConfigClient : Config
    {
        public bool Referred { get; set; }
        public bool Wallet { get; set; }
        public bool Autopay { get; set; }
        public string ContactPhone { get; set; }
        public bool PeopleSearch { get; set; }
        public bool CashOut { get; set; }
        public bool Recharge { get; set; }
    }
}
