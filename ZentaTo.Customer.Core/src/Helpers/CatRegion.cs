namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Region ids that pick a voucher screen (the same ids GeneralHelper.ViewVoucher switches on).
    /// </summary>
    public enum CatRegion
    {
        Bolivia = 2,
        Ecuador = 3,
        Jamaica = 5,
        Virgin = 9
    }
}
