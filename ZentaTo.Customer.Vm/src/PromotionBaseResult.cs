namespace ZentaTo.Customer.Vm
{
    /// <summary>
    /// Base of a promotion result.
    /// </summary>
    public class PromotionBaseResult
    {
    }
}
