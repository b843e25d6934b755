/*
 * Holds resource key names as public static string fields, each set to a value spelled exactly
 * like its field name, so code can write Strings.Balance instead of the literal "Balance". Field
 * names are unique within a class, so every value here is unique as well. A field supplies only
 * the key, and the displayed text lives wherever the key is looked up. A new field therefore needs
 * a matching entry there too.
 */
namespace ZentaTo.Resources.CatCustomerV3 {
    /// <summary>
    /// The fields are static but not const, so callers read each value at run time and don't get a
    /// copy of the string compiled into their own code.
    /// </summary>
    public static class Strings {
        /// <summary>
        /// ActivateCards and ActivateCardToDefault are separate keys, and the texts they select can
        /// change independently.
        /// </summary>
        public static string ActivateCards = @"ActivateCards";
        public static string ActivateCardToDefault = @"ActivateCardToDefault";
        public static string Active = @"Active";
        public static string ApplicationError = @"ApplicationError";
        /// <summary>
        /// Back and Return are separate keys, so changing the text of one leaves the other as it
        /// is.
        /// </summary>
        public static string Back = @"Back";
        public static string Balance = @"Balance";
        /// <summary>
        /// The value keeps the spelling BanckCodeSended letter for letter, and any resource entry
        /// matched against it must use that same spelling.
        /// </summary>
        public static string BanckCodeSended = @"BanckCodeSended";
        public static string BankNeeds = @"BankNeeds";
        public static string BankNotApprove = @"BankNotApprove";
        public static string BeforeCreateUser = @"BeforeCreateUser";
        public static string Birthdate = @"Birthdate";
        public static string CallBank = @"CallBank";
        public static string CantAcceptWithThisCard = @"CantAcceptWithThisCard";
        public static string Cards = @"Cards";
        public static string ChangePhone = @"ChangePhone";
        public static string ChangePhoneFor = @"ChangePhoneFor";
        public static string ChooseCard = @"ChooseCard";
        /// <summary>
        /// The same exact-spelling rule applies to CloseSessionToAplyChanges, which is a different
        /// key from CloseSessionV3.
        /// </summary>
        public static string CloseSessionToAplyChanges = @"CloseSessionToAplyChanges";
        public static string CloseSessionV3 = @"CloseSessionV3";
        public static string CodeToEmail = @"CodeToEmail";
        public static string CompleteCvv = @"CompleteCvv";
        public static string CompletePayment = @"CompletePayment";
        public static string Congrats = @"Congrats";
        public static string Contacts = @"Contacts";
        public static string CreateUser = @"CreateUser";
        public static string CvvVerification = @"CvvVerification";
        public static string DefaultMessage = @"DefaultMessage";
        /// <summary>
        /// DeleteCard, DeleteCardTest and DeleteZentaToCard are three independent keys.
        /// </summary>
        public static string DeleteCard = @"DeleteCard";
        public static string DeleteCardTest = @"DeleteCardTest";
        public static string DeleteZentaToCard = @"DeleteZentaToCard";
        public static string DemoShopper = @"DemoShopper";
        /// <summary>
        /// Denied and DeniedCard are separate entries even though one name contains the other.
        /// </summary>
        public static string Denied = @"Denied";
        public static string DeniedCard = @"DeniedCard";
        public static string DetailMultiplePayment = @"DetailMultiplePayment";
        public static string DoNotDeleteGiftCard = @"DoNotDeleteGiftCard";
        public static string EditionComplete = @"EditionComplete";
        /// <summary>
        /// EditionVerify differs from VerifyEdition further down only in word order, and both exist
        /// as distinct keys.
        /// </summary>
        public static string EditionVerify = @"EditionVerify";
        public static string EnterDataSearch = @"EnterDataSearch";
        public static string EnterNewPassword = @"EnterNewPassword";
        public static string EnterNumberAndCvv = @"EnterNumberAndCvv";
        public static string EnterPinForRegister = @"EnterPinForRegister";
        public static string EnterReference = @"EnterReference";
        public static string ErrorCode = @"ErrorCode";
        /// <summary>
        /// ExceededAttemps is matched by exactly this spelling.
        /// </summary>
        public static string ExceededAttemps = @"ExceededAttemps";
        public static string ForwardCall = @"ForwardCall";
        public static string ForwardSMS = @"ForwardSMS";
        public static string GiftCards = @"GiftCards";
        public static string HaveYouZentaTo = @"HaveYouZentaTo";
        public static string Home = @"Home";
        public static string IdNumber = @"IdNumber";
        public static string IHaveAccount = @"IHaveAccount";
        public static string InfoBlockedGiftCard = @"InfoBlockedGiftCard";
        public static string InfoCheckCode = @"InfoCheckCode";
        /// <summary>
        /// InfoSendedCode keeps this spelling in its value as well.
        /// </summary>
        public static string InfoSendedCode = @"InfoSendedCode";
        public static string InsertAnEmail = @"InsertAnEmail";
        /// <summary>
        /// InsertAPhoneNumber and InsertPhoneNumber differ only by the letter A and are separate
        /// keys.
        /// </summary>
        public static string InsertAPhoneNumber = @"InsertAPhoneNumber";
        public static string InsertCodeHere = @"InsertCodeHere";
        public static string InsertCodeToChange = @"InsertCodeToChange";
        public static string InsertCountryCode = @"InsertCountryCode";
        public static string InsertCountryPhone = @"InsertCountryPhone";
        /// <summary>
        /// InsertMinimunCharacters is matched by exactly this spelling.
        /// </summary>
        public static string InsertMinimunCharacters = @"InsertMinimunCharacters";
        public static string InsertPassword = @"InsertPassword";
        public static string InsertPhoneNumber = @"InsertPhoneNumber";
        public static string Instant = @"Instant";
        /// <summary>
        /// InsufficientCardFunds and InsufficientWalletAmount are distinct keys.
        /// </summary>
        public static string InsufficientCardFunds = @"InsufficientCardFunds";
        public static string InsufficientWalletAmount = @"InsufficientWalletAmount";
        public static string LoginZentaTo = @"LoginZentaTo";
        public static string MinimumAmountLimit = @"MinimumAmountLimit";
        /// <summary>
        /// MoreGiftcards has a lowercase c, unlike GiftCards and MyGiftCards, and its value keeps
        /// that casing exactly.
        /// </summary>
        public static string MoreGiftcards = @"MoreGiftcards";
        public static string Movements = @"Movements";
        /// <summary>
        /// MustPayActiveCard and MustRechargeActiveCard differ only in the verb and are separate
        /// keys.
        /// </summary>
        public static string MustPayActiveCard = @"MustPayActiveCard";
        public static string MustRechargeActiveCard = @"MustRechargeActiveCard";
        public static string MyAccount = @"MyAccount";
        public static string MyGiftCards = @"MyGiftCards";
        public static string MyPayments = @"MyPayments";
        public static string MyWallet = @"MyWallet";
        public static string NewCard = @"NewCard";
        public static string NewPassword = @"NewPassword";
        public static string NoAutopayStore = @"NoAutopayStore";
        public static string NoCommonCards = @"NoCommonCards";
        public static string NoComplyUseCard = @"NoComplyUseCard";
        public static string NoCurrencyCard = @"NoCurrencyCard";
        public static string NoDefaultZentaToCard = @"NoDefaultZentaToCard";
        /// <summary>
        /// NoDefaultZentaToTest is a key in its own right and is a separate entry from
        /// NoDefaultZentaToCard.
        /// </summary>
        public static string NoDefaultZentaToTest = @"NoDefaultZentaToTest";
        /// <summary>
        /// NoFoundResultBySearch and NoFoundResultTryAgain share a prefix but are separate keys.
        /// </summary>
        public static string NoFoundResultBySearch = @"NoFoundResultBySearch";
        public static string NoFoundResultTryAgain = @"NoFoundResultTryAgain";
        public static string NoHaveWallets = @"NoHaveWallets";
        public static string NoRegionsForTransfer = @"NoRegionsForTransfer";
        /// <summary>
        /// NotAccessContacts and Contacts are separate keys.
        /// </summary>
        public static string NotAccessContacts = @"NotAccessContacts";
        public static string NowCreateUser = @"NowCreateUser";
        public static string NumbersOnly = @"NumbersOnly";
        public static string OldPassword = @"OldPassword";
        public static string PayHere = @"PayHere";
        public static string Payout = @"Payout";
        public static string PayUsingThisLogo = @"PayUsingThisLogo";
        public static string PayWithValidCard = @"PayWithValidCard";
        /// <summary>
        /// PendingActivation, PendingCard and NoPendingCard further down are three independent keys
        /// in this class.
        /// </summary>
        public static string PendingActivation = @"PendingActivation";
        public static string PendingCard = @"PendingCard";
        public static string Persons = @"Persons";
        /// <summary>
        /// PleaseAddCard and PleaseAddCardToRecharge are independent, and the longer key is not
        /// built from the shorter one.
        /// </summary>
        public static string PleaseAddCard = @"PleaseAddCard";
        public static string PleaseAddCardToRecharge = @"PleaseAddCardToRecharge";
        public static string PleaseEnterData = @"PleaseEnterData";
        public static string PromoCode = @"PromoCode";
        public static string PutYourCurrentPasswordToChange = @"PutYourCurrentPasswordToChange";
        public static string Ready = @"Ready";
        public static string Receives = @"Receives";
        /// <summary>
        /// Recharge, RechargeZentaToCard, RechargeWallet, Reload and ChargeWallet further down are
        /// five separate keys.
        /// </summary>
        public static string Recharge = @"Recharge";
        public static string RechargeZentaToCard = @"RechargeZentaToCard";
        public static string RechargeWallet = @"RechargeWallet";
        public static string ReenterData = @"ReenterData";
        /// <summary>
        /// Refer, ReferFriend and ReferAndWin are three separate keys.
        /// </summary>
        public static string Refer = @"Refer";
        public static string RegisterMe = @"RegisterMe";
        public static string Reload = @"Reload";
        /// <summary>
        /// RepeatNewPassword and RepeatPassword are distinct keys, as are NewPassword, OldPassword
        /// and EnterNewPassword.
        /// </summary>
        public static string RepeatNewPassword = @"RepeatNewPassword";
        public static string RepeatPassword = @"RepeatPassword";
        public static string Request = @"Request";
        public static string ResetPassword = @"ResetPassword";
        public static string Return = @"Return";
        public static string ScanAddCard = @"ScanAddCard";
        public static string ScanQr = @"ScanQr";
        /// <summary>
        /// The four Search keys, for a card holder, a person, a store, and a person or store, are
        /// independent entries.
        /// </summary>
        public static string SearchCardHolder = @"SearchCardHolder";
        public static string SearchPerson = @"SearchPerson";
        public static string SearchPersonOrStore = @"SearchPersonOrStore";
        public static string SearchStore = @"SearchStore";
        public static string SelectACardToComplete = @"SelectACardToComplete";
        /// <summary>
        /// SelectPerson, SelectPersonOrStore and SelectStore mirror the Search keys above but are
        /// separate entries.
        /// </summary>
        public static string SelectPerson = @"SelectPerson";
        public static string SelectPersonOrStore = @"SelectPersonOrStore";
        public static string SelectStore = @"SelectStore";
        public static string SendIn = @"SendIn";
        public static string SendNow = @"SendNow";
        public static string SentToFriend = @"SentToFriend";
        public static string ServiceError = @"ServiceError";
        public static string Skip = @"Skip";
        public static string StoreCantAcceptCard = @"StoreCantAcceptCard";
        public static string StoreName = @"StoreName";
        public static string SuccessfulRecharge = @"SuccessfulRecharge";
        public static string SuccessfulTransfer = @"SuccessfulTransfer";
        public static string TextCardOnly = @"TextCardOnly";
        public static string Transactions = @"Transactions";
        public static string UnsuccessfulRecharge = @"UnsuccessfulRecharge";
        public static string UseAsDefault = @"UseAsDefault";
        public static string UseFingerToPay = @"UseFingerToPay";
        public static string UseIt = @"UseIt";
        public static string UserNotRegisteredTransfer = @"UserNotRegisteredTransfer";
        /// <summary>
        /// VerificatedCard and VerifiedCard further down are two separate keys with different
        /// spellings.
        /// </summary>
        public static string VerificatedCard = @"VerificatedCard";
        public static string VerifyEdition = @"VerifyEdition";
        public static string VerifyUser = @"VerifyUser";
        public static string WaitingMessage = @"WaitingMessage";
        public static string Wallet = @"Wallet";
        public static string WeSendSmsCode = @"WeSendSmsCode";
        /// <summary>
        /// AddNote and the entries after it are not placed alphabetically among the earlier ones,
        /// so search by name when checking whether a key already exists.
        /// </summary>
        public static string AddNote = @"AddNote";
        public static string MyQrCode = @"MyQrCode";
        public static string ShowQrToTransfer = @"ShowQrToTransfer";
        public static string NearStores = @"NearStores";
        public static string LastStores = @"LastStores";
        public static string LastTransfer = @"LastTransfer";
        public static string ChargeWallet = @"ChargeWallet";
        public static string ReferFriend = @"ReferFriend";
        public static string CannotSaveFile = @"CannotSaveFile";
        /// <summary>
        /// SavedDownloadFolderName and SavedGaleryFolderName further down are separate keys, and
        /// the second keeps the spelling Galery in its value.
        /// </summary>
        public static string SavedDownloadFolderName = @"SavedDownloadFolderName";
        public static string AccessPhotoLibrary = @"AccessPhotoLibrary";
        public static string Permission = @"Permission";
        public static string SetUp = @"SetUp";
        /// <summary>
        /// Saved and QRSaved are separate keys.
        /// </summary>
        public static string Saved = @"Saved";
        public static string QRSaved = @"QRSaved";
        public static string CannotAccessLocationActivate = @"CannotAccessLocationActivate";
        public static string BankAccounts = @"BankAccounts";
        public static string SelectWallet = @"SelectWallet";
        public static string SelectBankAccount = @"SelectBankAccount";
        public static string AmountToPayout = @"AmountToPayout";
        public static string CreateBankAccountToContinue = @"CreateBankAccountToContinue";
        /// <summary>
        /// Payout, AmountToPayout, PayoutFeeCostConfirm and PayoutSuccessful are four independent
        /// keys.
        /// </summary>
        public static string PayoutFeeCostConfirm = @"PayoutFeeCostConfirm";
        public static string PayoutSuccessful = @"PayoutSuccessful";
        public static string NameOwner = @"NameOwner";
        public static string AccountData = @"AccountData";
        public static string OwnerData = @"OwnerData";
        public static string InfoSelectBank = @"InfoSelectBank";
        public static string DocumentType = @"DocumentType";
        public static string BankAccountRegisterSuccessful = @"BankAccountRegisterSuccessful";
        public static string LessThanEqual = @"LessThanEqual";
        public static string DocumentNumber = @"DocumentNumber";
        public static string CvvHelp = @"CvvHelp";
        /// <summary>
        /// ActivationCardMessage, ToActivateCard, ForActivateCard, ActivateCardWithCode and
        /// ActivationCodeMessage are five independent keys.
        /// </summary>
        public static string ActivationCardMessage = @"ActivationCardMessage";
        public static string ToActivateCard = @"ToActivateCard";
        public static string VerifiedCard = @"VerifiedCard";
        public static string JoinAppAndPay = @"JoinAppAndPay";
        public static string AppNotInstalled = @"AppNotInstalled";
        public static string ReferAndWin = @"ReferAndWin";
        public static string ShareToFriendWin = @"ShareToFriendWin";
        /// <summary>
        /// ApplyTerms, CheckTerms and AcceptTerms are three different keys.
        /// </summary>
        public static string ApplyTerms = @"ApplyTerms";
        public static string InviteNow = @"InviteNow";
        public static string WhereCvv = @"WhereCvv";
        public static string Or = @"Or";
        /// <summary>
        /// TouchToUse, TouchToUseFaceId and TouchToUseFingerPrint are separate keys, so each
        /// variant has its own entry.
        /// </summary>
        public static string TouchToUse = @"TouchToUse";
        public static string ForActivateCard = @"ForActivateCard";
        public static string ActivateCardWithCode = @"ActivateCardWithCode";
        public static string ActivationCodeArrival = @"ActivationCodeArrival";
        public static string ExampleAccount = @"ExampleAccount";
        public static string TouchToUseFaceId = @"TouchToUseFaceId";
        public static string TouchToUseFingerPrint = @"TouchToUseFingerPrint";
        public static string EnterWith = @"EnterWith";
        public static string NoPendingCard = @"NoPendingCard";
        public static string Expired = @"Expired";
        /// <summary>
        /// ErrorCardExist is a separate key from ErrorCode.
        /// </summary>
        public static string ErrorCardExist = @"ErrorCardExist";
        public static string CheckTerms = @"CheckTerms";
        public static string AcceptTerms = @"AcceptTerms";
        public static string P2P = @"P2P";
        public static string FindActivationCode = @"FindActivationCode";
        public static string ClientService = @"ClientService";
        public static string ActivationCodeMessage = @"ActivationCodeMessage";
        public static string InfoSelectState = @"InfoSelectState";
        public static string InfoSelectCity = @"InfoSelectCity";
        public static string BillingInformation = @"BillingInformation";
        public static string HomeAddress = @"HomeAddress";
        public static string MissingBillingData = @"MissingBillingData";
        public static string InvalidCardHolderName = @"InvalidCardHolderName";
        /// <summary>
        /// AmountToCharge, ChargeAmount and AmountCharge use the same words in different
        /// arrangements and are three distinct keys.
        /// </summary>
        public static string AmountToCharge = @"AmountToCharge";
        public static string CopyLinkAndSend = @"CopyLinkAndSend";
        /// <summary>
        /// ShareLink, SharePaymentLink, ShareLinkTransferText and CopyLinkAndSend are distinct
        /// keys.
        /// </summary>
        public static string ShareLink = @"ShareLink";
        public static string DownloadQr = @"DownloadQr";
        public static string SharePaymentLink = @"SharePaymentLink";
        public static string PayMeWithZentaTo = @"PayMeWithZentaTo";
        public static string ChargeAmount = @"ChargeAmount";
        public static string SendCharge = @"SendCharge";
        public static string MyProfile = @"MyProfile";
        public static string ShareLinkTransferText = @"ShareLinkTransferText";
        public static string PaymentSent = @"PaymentSent";
        public static string CopiedLink = @"CopiedLink";
        public static string SharedScreenDetail = @"SharedScreenDetail";
        public static string SavedGaleryFolderName = @"SavedGaleryFolderName";
        public static string Generate = @"Generate";
        public static string AmountCharge = @"AmountCharge";
        /// <summary>
        /// InvalidQr and InvalidQrData are separate keys.
        /// </summary>
        public static string InvalidQr = @"InvalidQr";
        public static string InvalidQrData = @"InvalidQrData";
        public static string EnterAmount = @"EnterAmount";
        public static string ShowAndCharge = @"ShowAndCharge";
        /// <summary>
        /// AditionalGiftCardMessage is matched by exactly this spelling.
        /// </summary>
        public static string AditionalGiftCardMessage = @"AditionalGiftCardMessage";
        public static string CountryNotSupported = @"CountryNotSupported";
        /// <summary>
        /// WebServiceTimeExpired, CannotAccessService and ServiceError are three separate keys.
        /// </summary>
        public static string WebServiceTimeExpired = @"WebServiceTimeExpired";
        public static string CannotAccessService = @"CannotAccessService";
        public static string StoreDoesNotSupportCurrency = @"StoreDoesNotSupportCurrency";
        /// <summary>
        /// ReenterCard is separate from ReenterData.
        /// </summary>
        public static string ReenterCard = @"ReenterCard";
        public static string UseiOS = @"UseiOS";
        public static string RequiredVersion = @"RequiredVersion";
        public static string ActivateOption = @"ActivateOption";
        /// <summary>
        /// AdsView is the last field, and new keys can be added after it, each with its own name as
        /// the value.
        /// </summary>
        public static string AdsView = @"AdsView";
    }
}
