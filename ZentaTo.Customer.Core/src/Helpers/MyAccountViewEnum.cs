namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Tab index of the cards page on the account screen: 2 when the wallet tab is shown, 1
    /// otherwise.
    /// </summary>
    public enum MyAccountViewEnum
    {
        Favorites = 1,
        Cards = 2
    }
}
