/*
 * Platforms numbered from 1; IDeviceServices.CurrentPlatform returns one of these.
 */
namespace ZentaTo.Customer.Core.Services
{
    public enum DeviceTypeEnum
    {
        Droid = 1,
        iOS = 2
    }
}
