/*
 * Extends the base notification with info, summary and image text fields.
 */
namespace ZentaTo.Customer.Core.Services
{
    public class TransactionNotification : BaseNotification
    {
        public string Info { get; set; }
        public string Summary { get; set; }
        public string Image { get; set; }
    }
}
