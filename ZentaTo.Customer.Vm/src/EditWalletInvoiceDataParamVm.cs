/*
 * Carries the same invoice fields as the create model, adding only an integer Id.
 */
namespace ZentaTo.Customer.Vm
{
    public class EditWalletInvoiceDataParamVm : CreateWalletInvoiceDataParamVm
    {
        public int Id { get; set; }
    }
}
