// Stand-in for Plugin.Fingerprint (not served for net10.0): the device's fingerprint sensor. Availability is
// CrossFingerprint.Availability; AuthenticateAsync asks CrossFingerprint.AuthenticationHandler (the device host's
// "touch the sensor" prompt) and reports Canceled when none is set.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    [Flags]
    public enum FingerprintAvailability
    {
        Available = 0, NoImplementation = 1, NoApi = 2, NoPermission = 4,
        NoSensor = 8, NoFingerprint = 16, Denied = 32, Unknown = 64
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Unknown, Succeeded, FallbackRequested, Failed,
        Canceled, TooManyAttempts, UnknownError, NotAvailable, Denied
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
        public string CancelTitle { get; set; }
        public string FallbackTitle { get; set; }
        public bool AllowAlternativeAuthentication { get; set; }
        public bool ConfirmationRequired { get; set; } = true;
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
        public FingerprintAuthenticationResultStatus Status { get; set; }
        public string ErrorMessage { get; set; }
    }

    public interface IFingerprint
    {
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        // What the sensor reports; set by the device host.
        public static FingerprintAvailability Availability { get; set; } = FingerprintAvailability.Available;

        // Shows the prompt and returns the outcome (Succeeded, Failed, Canceled, FallbackRequested, ...); set by the device host.
        public static Func<AuthenticationRequestConfiguration, CancellationToken, Task<FingerprintAuthenticationResultStatus>> AuthenticationHandler { get; set; }

        public static IFingerprint Current { get; } = new FingerprintImplementation();
    }

    internal sealed class FingerprintImplementation : IFingerprint
    {
        /// <summary>
        /// This stub ignores allowAlternativeAuthentication, so the result is always
        /// CrossFingerprint.Availability; in the plugin, passing true also lets the device's
        /// passcode or pattern count toward availability.
        /// </summary>
        public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(CrossFingerprint.Availability);
        }

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(CrossFingerprint.Availability == FingerprintAvailability.Available);
        }

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            if (CrossFingerprint.Availability != FingerprintAvailability.Available)
                return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable, ErrorMessage = CrossFingerprint.Availability.ToString() };
            var handler = CrossFingerprint.AuthenticationHandler;
            var status = handler == null ? FingerprintAuthenticationResultStatus.Canceled : await handler(authRequestConfig, cancellationToken);
            return new FingerprintAuthenticationResult { Status = status };
        }
    }
}
