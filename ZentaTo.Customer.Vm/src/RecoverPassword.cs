/*
 * Defines two confirmation requests keyed by a long Id: one carries a mail address, the other a
 * phone number and a region id.
 */
namespace ZentaTo.Customer.Vm
{
    public class ConfimationMailParamVm
    {
        public long Id { get; set; }
        public string Mail { get; set; }
    }

    public class ConfirmationSmsParamVm
    {
        public long Id { get; set; }
        public string PhoneNumber { get; set; }
        public int RegionId { get; set; }
    }
}
