/*
 * Two toast placements; Top, value 0, is this enum's default value.
 */
namespace Acr.UserDialogs
{
    public enum ToastPosition
    {
        Top,
        Bottom
    }
}
