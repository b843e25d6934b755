using MvvmCross;
using ZentaTo.Customer.Core.Services;

namespace ZentaTo.Customer.Core
{
    /// <summary>
    /// Text lookup by resource key for code that has no IUtilServices at hand; usable as
    /// key.GetStringResource() anywhere under ZentaTo.Customer.Core.
    /// </summary>
    public static class Utilities
    {
        public static string GetStringResource(this string key)
        {
            return Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(key);
        }
    }
}
