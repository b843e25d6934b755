/*
 * Three states; Unverified, value 0, is what an unset field holds.
 */
namespace ZentaTo.Customer.Core.Helpers
{
    public enum FingerprintAvailabilityPreference
    {
        Unverified,
        Available,
        Unavailable
    }
}
