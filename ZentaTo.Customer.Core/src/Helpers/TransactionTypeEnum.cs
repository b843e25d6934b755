namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Type of a payer in a split payment. A balance payer (ZentaTo card or wallet) is tagged with
    /// the ZentaTo card's type id; other cards carry their own card type id.
    /// </summary>
    public enum TransactionTypeEnum
    {
        TakeFromWallet = 3
    }
}
