namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Token reply of the authorization server: access and refresh tokens.
    /// </summary>
    public class AuthTokenVm
    {
        public string Access_token { get; set; }
        public string Refresh_token { get; set; }
    }
}
