/*
 * Holds only Unknown, set to -1, so default(BrandType), which is 0, is not a named member.
 */
namespace ZentaTo.Customer.Core.Helpers
{
    public enum BrandType
    {
        Unknown = -1
    }
}
