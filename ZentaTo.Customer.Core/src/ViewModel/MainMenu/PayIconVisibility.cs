/*
 * Both is 3, which equals Verified plus Gift; a zero value matches no member.
 */
namespace ZentaTo.Customer.Core.ViewModel.MainMenu
{
    public enum PayIconVisibility
    {
        Verified = 1,
        Gift = 2,
        Both = 3
    }
}
