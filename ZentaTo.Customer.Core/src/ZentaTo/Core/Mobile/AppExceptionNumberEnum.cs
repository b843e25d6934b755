/*
 * One app exception number, 10000; a zero value matches no member.
 */
namespace ZentaTo.Core.Mobile
{
    public enum AppExceptionNumberEnum
    {
        NoAuthorized = 10000
    }
}
