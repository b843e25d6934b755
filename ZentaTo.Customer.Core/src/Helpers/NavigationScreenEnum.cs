/*
 * One screen target with value 1, so a default zero names no screen.
 */
namespace ZentaTo.Customer.Core.Helpers
{
    public enum NavigationScreenEnum
    {
        ReferedView = 1
    }
}
