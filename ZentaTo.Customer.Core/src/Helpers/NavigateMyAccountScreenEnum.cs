namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Screen ids carried by NavigateMessenger (platforms that switch screens by message).
    /// </summary>
    public enum NavigateMyAccountScreenEnum
    {
        CurrencyPreferenceView = 1,
        Favorites = 2,
        Wallet = 3
    }
}
