namespace ZentaTo.Customer.Vm
{
    /// <summary>
    /// One invoice of a wallet's invoice data.
    /// </summary>
    public class InvoiceDataModel
    {
    }
}
