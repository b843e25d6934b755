/*
 * Lists the parameter keys attached to analytics events as string constants, written in the same
 * lowercase underscore style as the event names.
 */
namespace ZentaTo.Customer.Core.Model.Firebase
{
    public class ZentatoFirebaseEventParameter
    {
        public const string CardPan = "card_pan";
        public const string SearchTerm = "search_term";
        public const string Name = "name";
        public const string HaveAutopay = "have_autopay";
        public const string Amount = "amount";
        public const string Currency = "currency";
        public const string TransactionId = "transaction_id";
        public const string PhoneNumber = "phone_number";
        public const string Success = "success";
        public const string PayForm = "pay_form";
        public const string IsRegister = "is_register";
        public const string ContactNumber = "contact_number";
        public const string ScannedData = "scanned_data";
        public const string Note = "note";
        /// <summary>
        /// The key for From is navigate_from, not from, so it differs from the member name.
        /// </summary>
        public const string From = "navigate_from";
        public const string Link = "link";
        public const string Tip = "tip";
        public const string Message = "message";
    }
}
