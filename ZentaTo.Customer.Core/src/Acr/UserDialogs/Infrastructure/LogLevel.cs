/*
 * Four log levels; the members take the implicit values 0 to 3, in the order they are declared.
 */
namespace Acr.UserDialogs.Infrastructure
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }
}
