/*
 * Numbers the two payment types from 1, so default(PaymentTypeEnum), which is 0, matches neither.
 */
namespace ZentaTo.Customer.Core.Helpers
{
    public enum PaymentTypeEnum
    {
        Normal = 1,
        DeferredWithInterest = 2
    }
}
