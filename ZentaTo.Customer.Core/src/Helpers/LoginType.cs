namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Value of the "type" field of the token request.
    /// </summary>
    public enum LoginType
    {
        Password = 1
    }
}
