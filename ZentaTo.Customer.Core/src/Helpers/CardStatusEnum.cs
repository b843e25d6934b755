namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Card status ids. CvvVerification is set locally for a card whose CVV is not stored yet.
    /// </summary>
    public enum CardStatusEnum
    {
        PendingActivation = 1,
        PendingApproval = 2,
        Active = 3,
        MissingData = 4,
        CvvVerification = 5,
        Denied = 8,
        UpdateBankData = 9,
        Blocked = 10
    }
}
