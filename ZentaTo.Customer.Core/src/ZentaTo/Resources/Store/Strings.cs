/*
 * Lists the string keys used by store screens. Each field's value equals its own name, so a field
 * and its key are spelled the same, and a new entry should keep that pairing. The fields are
 * static but neither readonly nor const, so any code can reassign one at run time and every later
 * reader sees the new value.
 */
namespace ZentaTo.Resources.Store {
    public static class Strings {
        /// <summary>
        /// Because these are mutable static fields rather than constants, they cannot appear in
        /// attribute arguments or switch case labels.
        /// </summary>
        public static string AccessPhotoLibrary = "AccessPhotoLibrary";
        public static string CancelCardTransaction = "CancelCardTransaction";
        public static string Canceling = "Canceling";
        public static string ChargeStore = "ChargeStore";
        public static string CompanyCode = "CompanyCode";
        public static string ConfirmAnnulment = "ConfirmAnnulment";
        public static string CopyAndSend = "CopyAndSend";
        public static string DownLoadQrForAutopay = "DownLoadQrForAutopay";
        public static string EnterNumberCard = "EnterNumberCard";
        public static string GenerateLinkStoreInfo = "GenerateLinkStoreInfo";
        public static string Guarded = "Guarded";
        public static string InfoGenerateLinks = "InfoGenerateLinks";
        public static string InvalidSyncAppInit = "InvalidSyncAppInit";
        public static string InvalidTotalAmount = "InvalidTotalAmount";
        public static string LinkAndCharge = "LinkAndCharge";
        public static string LinkForChargeSeveral = "LinkForChargeSeveral";
        public static string LinkOrQrMessageDialog = "LinkOrQrMessageDialog";
        public static string NoStorePayments = "NoStorePayments";
        public static string PaymentLink = "PaymentLink";
        public static string Permissions = "Permissions";
        public static string PropertyOnlyDigits = "PropertyOnlyDigits";
        public static string PutClientPhoneNumber = "PutClientPhoneNumber";
        public static string RefundCardTransaction = "RefundCardTransaction";
        public static string SaveQR = "SaveQR";
        public static string SaveYourTime = "SaveYourTime";
        public static string SelectStoreToContinue = "SelectStoreToContinue";
        public static string Setup = "Setup";
        public static string Share = "Share";
        public static string ShareLinkClients = "ShareLinkClients";
        public static string SpecifyAmount = "SpecifyAmount";
        public static string SuccessfulCancellation = "SuccessfulCancellation";
        public static string SuccessRefundViewSalesList = "SuccessRefundViewSalesList";
        public static string TransactionSummary = "TransactionSummary";
        public static string ValidateZeroAmount = "ValidateZeroAmount";
        /// <summary>
        /// Entries from here on do not follow the alphabetical order kept above.
        /// </summary>
        public static string PayLinkGenerate = "PayLinkGenerate";
        public static string SalesStores = "SalesStores";
        public static string ClickToShare = "ClickToShare";
        public static string AccountRecover = "AccountRecover";
        public static string PartialPayment = "PartialPayment";
    }
}
