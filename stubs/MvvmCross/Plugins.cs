// Stand-in for MvvmCross plugins (not served by any registry): Location, WebBrowser, PhoneCall, File and Color.
// The platform implementations of the task interfaces are registered by the platform setup.
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MvvmCross.Plugin.Location
{
    public enum MvxLocationAccuracy
    {
        Fine,
        Coarse,
    }

    public enum MvxLocationErrorCode
    {
        ServiceUnavailable,
        PermissionDenied,
        Network,
        Timeout,
        PositionUnavailable,
    }

    public class MvxLocationOptions
    {
        public MvxLocationAccuracy Accuracy { get; set; } = MvxLocationAccuracy.Fine;
        public int MovementThresholdInM { get; set; }
    }

    public class MvxCoordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class MvxGeoLocation
    {
        public MvxCoordinates Coordinates { get; set; } = new MvxCoordinates();
        public DateTimeOffset Timestamp { get; set; }
    }

    public class MvxLocationError
    {
        public MvxLocationError(MvxLocationErrorCode code) => Code = code;

        public MvxLocationErrorCode Code { get; }
    }

    public interface IMvxLocationWatcher
    {
        void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);
        void Stop();
        bool Started { get; }
        MvxGeoLocation CurrentLocation { get; }
        MvxGeoLocation LastSeenLocation { get; }
    }
}

namespace MvvmCross.Plugin.WebBrowser
{
    public interface IMvxWebBrowserTask
    {
        void ShowWebPage(string url);
    }
}

namespace MvvmCross.Plugin.PhoneCall
{
    public interface IMvxPhoneCallTask
    {
        void MakePhoneCall(string name, string number);
    }
}

namespace MvvmCross.Plugin.File
{
    public interface IMvxFileStore
    {
        string NativePath(string path);
    }
}

namespace MvvmCross.Plugin.Color
{
    /// <summary>Turns a System.Drawing.Color into the platform's color type; registered by the platform.</summary>
    public interface IMvxNativeColor
    {
        object ToNative(System.Drawing.Color color);
    }

    /// <summary>Converts to the color of Convert(value, parameter, culture), as a native color when IMvxNativeColor is registered.</summary>
    public abstract class MvxColorValueConverter : MvxValueConverter
    {
        protected abstract System.Drawing.Color Convert(object value, object parameter, CultureInfo culture);

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = Convert(value, parameter, culture);
            if (targetType == typeof(System.Drawing.Color))
                return color;
            return Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxNativeColor native) ? native.ToNative(color) : color;
        }
    }
}
