namespace ZentaTo.Customer.Droid.Helper
{
    /// <summary>
    /// Values of PurchaseMessenger.Type that the purchase prompt tells apart. Contaless is the
    /// charge a store starts for the customer (transaction type 1).
    /// </summary>
    public enum MessageType
    {
        Contaless = 1
    }
}
