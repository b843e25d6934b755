// Stand-in for Plugin.Permissions (not served for net10.0): the device's permission state. Statuses are kept per
// permission (Unknown until asked); a request of a permission the app's manifest does not declare is denied without
// asking, else it asks CrossPermissions.RequestHandler (set by the device host) and keeps the answer, or grants when
// no handler is set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown, Calendar, Camera, Contacts, Location, LocationAlways,
        LocationWhenInUse, Microphone, Phone, Photos, Sms, Storage
    }

    public enum PermissionStatus
    {
        Denied, Disabled, Granted, Restricted, Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new();
        Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new();
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
    }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
        protected BasePermission(Permission permission)
        {
            Permission = permission;
        }

        public Permission Permission { get; }
    }

    public class CameraPermission : BasePermission
    {
        public CameraPermission() : base(Permission.Camera) { }
    }

    public class ContactsPermission : BasePermission
    {
        public ContactsPermission() : base(Permission.Contacts) { }
    }

    public class LocationWhenInUsePermission : BasePermission
    {
        public LocationWhenInUsePermission() : base(Permission.LocationWhenInUse) { }
    }

    public class PhonePermission : BasePermission
    {
        public PhonePermission() : base(Permission.Phone) { }
    }

    public class StoragePermission : BasePermission
    {
        public StoragePermission() : base(Permission.Storage) { }
    }

    public static class CrossPermissions
    {
        // Asked for each request; the device host sets it to ask the user. Null grants every request.
        public static Func<Permission, Task<PermissionStatus>> RequestHandler { get; set; }

        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        private readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        // Lets the device host set a status directly (e.g. permissions granted at install).
        public void SetStatus(Permission permission, PermissionStatus status)
        {
            lock (_statuses)
                _statuses[permission] = status;
        }

        private PermissionStatus GetStatus(Permission permission)
        {
            lock (_statuses)
                return _statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
        {
            return Task.FromResult(GetStatus(new T().Permission));
        }

        public async Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            var permission = new T().Permission;
            var status = GetStatus(permission);
            if (status == PermissionStatus.Granted)
                return status;
            var handler = CrossPermissions.RequestHandler;
            if (!ManifestNames(permission).Any(Android.App.Application.IsDeclared))
                status = PermissionStatus.Denied;
            else
                status = handler == null ? PermissionStatus.Granted : await handler(permission);
            SetStatus(permission, status);
            return status;
        }

        // The Android permissions a permission group stands for; one the app's manifest declares none of is denied
        // without asking.
        private static string[] ManifestNames(Permission permission) => permission switch
        {
            Permission.Camera => new[] { "android.permission.CAMERA" },
            Permission.Contacts => new[] { "android.permission.READ_CONTACTS", "android.permission.WRITE_CONTACTS" },
            Permission.Location or Permission.LocationAlways or Permission.LocationWhenInUse => new[] { "android.permission.ACCESS_FINE_LOCATION", "android.permission.ACCESS_COARSE_LOCATION" },
            Permission.Phone => new[] { "android.permission.READ_PHONE_STATE", "android.permission.CALL_PHONE" },
            Permission.Storage => new[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" },
            _ => new string[0],
        };

        // Android shows a rationale after the user has denied once.
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(GetStatus(permission) == PermissionStatus.Denied);
        }

        // Activity callback forwarded by the views; answers already arrive through RequestHandler.
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }
}
