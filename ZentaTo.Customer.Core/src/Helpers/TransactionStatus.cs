namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Status names the transaction history (TransactionsViewModel) uses for a list item's StatusId.
    /// The ids are the server's (1 pending, 2 canceled or annulled, 3 approved, as
    /// TransactionStatusEnum), but the history's names do not follow them: it tests Approved exactly
    /// where the summary screen and GeneralHelper.ViewVoucher test 2 for the same item (red text, the
    /// annulled receipt when Reversed), so Approved is 2, and Rejected, declared after it, is 3.
    /// </summary>
    public enum TransactionStatus
    {
        Pending = 1,
        Approved = 2,
        Rejected = 3
    }
}
