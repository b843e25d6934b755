namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Transaction type of a purchase shown on the pay screen: 1 is a charge sent by a store, 6 a
    /// store's annulment request, and 10 an autopay built by the customer.
    /// </summary>
    public enum PurchaseType
    {
        PurchasePhoneCharge = 1,
        PurchaseAnnullment = 6,
        PurchaseAuto = 10
    }
}
