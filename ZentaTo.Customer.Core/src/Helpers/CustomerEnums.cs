/// <summary>
/// Declared in the global namespace; callers use it as CustomerEnums.X or through
/// "using static CustomerEnums;". The names are used as text (FCM topics, Firebase paths).
/// </summary>
public static class CustomerEnums
{
    public enum DeviceType
    {
        Android = 1,
        Iphone = 2
    }

    public enum AppGroup
    {
        Supplier = 1
    }
}
