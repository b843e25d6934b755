namespace API.Enumerations
{
    /// <summary>
    /// Severity of a server error. ValidationHandler.ShowErrors shows Info (1) as a plain popup and
    /// every other value as an error alert.
    /// </summary>
    public enum Severity
    {
        NotDefined = 0,
        Info = 1,
        Error = 2
    }
}
