namespace ZentaTo.Customer.Droid.CustomControls
{
    /// <summary>
    /// Receives the outcome of the 3-D Secure page shown by Auth3DSWebView.
    /// </summary>
    public interface IAuthorization3DS
    {
        void AuthorizationCompleted(int id, long txId, int status);

        void AuthorizationWebPageLoadingError(int errorCode, string errorDescription, string source = null,
            string lineno = null, string colno = null, string error = null);

        void AuthorizationWebPageLoadingProgressChanged(int progress);
    }
}
