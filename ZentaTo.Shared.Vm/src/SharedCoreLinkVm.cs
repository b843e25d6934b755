/*
 * Carries link fields as nullable values, so a missing Id, Amount, Tax, S or CId stays null
 * instead of turning into zero.
 */
namespace ZentaTo.Shared.Vm
{
    public class SharedCoreLinkVm
    {
        public int? Id { get; set; }

        public int? Amount { get; set; }

        public string Currency { get; set; }

        public int? Tax { get; set; }

        public int? S { get; set; }

        public int? CId { get; set; }

        public string Ref { get; set; }
    }
}
