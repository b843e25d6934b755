/*
 * Groups the analytics event names sent to Firebase as string constants in nested static classes
 * by area: cards, navigation, payment confirmation, stores, transfer, QR and other. Code that logs
 * an event refers to a constant, so the string value, not the member name, is what appears in the
 * analytics data. Changing a value makes later events arrive under a new name, separate from those
 * already logged. Parameter keys for these events are kept in ZentatoFirebaseEventParameter.
 */
namespace ZentaTo.Customer.Core.Model.Firebase
{
    /// <summary>
    /// A container only; it has no members of its own, and each nested static class holds the
    /// constants for one area.
    /// </summary>
    public class ZentaToFirebaseEvent
    {
        /// <summary>
        /// Card actions: saving a card, activating it and asking for help with it.
        /// </summary>
        public static class Cards
        {
            public const string Save = "save_card";
            public const string Activate = "activate_card";
            public const string NeedHelp = "need_help_card";
        }
        /// <summary>
        /// Screen-opening events, one per destination. Every value here starts with navigate_, so
        /// these events can be grouped by that prefix in reports.
        /// </summary>
        public static class Navigation
        {
            public const string Cards = "navigate_cards";
            public const string Home = "navigate_home";
            public const string Account = "navigate_account";
            public const string Login = "navigate_login";
            public const string AddCard = "navigate_add_card";
            public const string ActivateCard = "navigate_activate_card";
            public const string ActivateCardCode = "navigate_activate_card_code";
            public const string SearchStores = "navigate_search_stores";
            public const string SearchPeople = "navigate_search_people";
            public const string ContactList = "navigate_contact_list";
            public const string ScanQr = "navigate_scan_qr";
            public const string Payments = "navigate_payments";
            public const string Wallets = "navigate_wallets";
            public const string Payout = "navigate_payout";
            public const string Recharge = "navigate_recharge";
            public const string CustomerQr = "navigate_customer_qr";
            public const string Terms = "navigate_terms";
            public const string WalletMovements = "navigate_wallet_movements";
            public const string SendCharge = "navigate_send_charge";
        }

        /// <summary>
        /// Confirmation events for each kind of payment. The payout fee step has its own event,
        /// separate from the payout confirmation.
        /// </summary>
        public static class Payment
        {
            public const string ConfirmAutopay = "confirm_autopay";
            public const string ConfirmTransfer = "confirm_transfer";
            public const string ConfirmPay = "confirm_pay";
            public const string ConfirmPayout = "confirm_payout";
            public const string ConfirmPayoutFee = "confirm_payout_fee";
            public const string ConfirmRecharge = "confirm_recharge";
        }
        /// <summary>
        /// Store search events: sorting stores by location and choosing one.
        /// </summary>
        public static class Stores
        {
            public const string OrderByLocation = "order_by_location";
            public const string Select = "select_store";
        }
        /// <summary>
        /// Transfer events: picking a contact or a person and generating a payment link.
        /// </summary>
        public static class Transfer
        {
            public const string SelectContact = "selec_contact";
            public const string SelectPerson = "select_person";
            public const string GenerateLink = "generate_payment_link";
        }
        /// <summary>
        /// Events that fit no other group, such as referrals, sharing a payment link, a bad service
        /// response and registration by call.
        /// </summary>
        public static class Other
        {
            public const string ReferFriend = "refer_friend";
            public const string PaymentShareLink = "payment_share_link";
            public const string BadResponse = "service_bad_response";
            public const string RegisterReceiveCall = "register_receive_call";
        }
        /// <summary>
        /// Scanning events, one for a card and one for a QR code.
        /// </summary>
        public static class Qr
        {
            public const string ScanCard = "scan_card";
            public const string Scan = "scan_qr";
        }
    }
}
