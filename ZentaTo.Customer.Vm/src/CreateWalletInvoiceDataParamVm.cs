/*
 * Plain settable data for creating wallet invoice data: document type id and document number,
 * name, phone, region id, address and email.
 */
namespace ZentaTo.Customer.Vm
{
    public class CreateWalletInvoiceDataParamVm
    {
        public int DocTypeId { get; set; }
        public string DocumentId { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public int RegionId { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
    }
}
