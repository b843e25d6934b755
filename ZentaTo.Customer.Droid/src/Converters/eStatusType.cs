namespace ZentaTo.Customer.Core.Model.Sales
{
    /// <summary>
    /// Transaction status ids that have their own status icon (same values as
    /// TransactionStatusEnum: 2 canceled, 3 approved).
    /// </summary>
    public enum eStatusType
    {
        Denied = 2,
        Approved = 3
    }
}
