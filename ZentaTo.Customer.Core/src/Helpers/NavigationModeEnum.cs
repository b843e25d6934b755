/*
 * Three navigation modes numbered from 1; a default zero matches none.
 */
namespace ZentaTo.Customer.Core.Helpers
{
    public enum NavigationModeEnum
    {
        ClearAllNew = 1,
        FirstTop = 2,
        ClearAll = 3
    }
}
