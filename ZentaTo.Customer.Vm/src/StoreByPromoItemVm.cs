namespace ZentaTo.Customer.Vm
{
    /// <summary>
    /// A store of a promotion's page.
    /// </summary>
    public class StoreByPromoItemVm
    {
    }
}
