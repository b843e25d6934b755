namespace ZentaTo.Resources.Customer {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public static class Strings {
        
        public static string AboutZentaTo = "AboutZentaTo";
        
        public static string AcceptDeferred = "AcceptDeferred";
        
        public static string ActivateCard = "ActivateCard";
        
        public static string ActivateNotifications = "ActivateNotifications";
        
        public static string ActivationCardPurchase = "ActivationCardPurchase";
        
        public static string ActivationRequest = "ActivationRequest";
        
        public static string AddCard = "AddCard";
        
        public static string Alias = "Alias";
        
        public static string AliasCard = "AliasCard";
        
        public static string AllDataWillLose = "AllDataWillLose";
        
        public static string AmmountToPay = "AmmountToPay";
        
        public static string AmounthBetween = "AmounthBetween";
        
        public static string AnnulmentRequest = "AnnulmentRequest";
        
        public static string AnnulmentRequestWasPreviouslyAcceptedOrCanceled = "AnnulmentRequestWasPreviouslyAcceptedOrCanceled";
        
        public static string AnswerQuestionReset = "AnswerQuestionReset";
        
        public static string AnswerToLink = "AnswerToLink";
        
        public static string AppIntro1 = "AppIntro1";
        
        public static string AppIntro2 = "AppIntro2";
        
        public static string AppIntro3 = "AppIntro3";
        
        public static string AppIntro4 = "AppIntro4";
        
        public static string AppIntro5 = "AppIntro5";
        
        public static string ApplicationTitle = "ApplicationTitle";
        
        public static string ApprovePayment = "ApprovePayment";
        
        public static string AreYouSureDecouplingDevice = "AreYouSureDecouplingDevice";
        
        public static string AttachedCard = "AttachedCard";
        
        public static string Authenticated = "Authenticated";
        
        public static string Authentication = "Authentication";
        
        public static string AwaitingPaymentRequest = "AwaitingPaymentRequest";
        
        public static string Barcode = "Barcode";
        
        public static string BlockedCard = "BlockedCard";
        
        public static string CallMe = "CallMe";
        
        public static string CameraFailure = "CameraFailure";
        
        public static string CameraNotAvaliable = "CameraNotAvaliable";
        
        public static string CancelAnnulmentFrm = "CancelAnnulmentFrm";
        
        public static string CancelAutoPay = "CancelAutoPay";
        
        public static string CancelFrm = "CancelFrm";
        
        public static string CancelP2P = "CancelP2P";
        
        public static string CancelP2PFrm = "CancelP2PFrm";
        
        public static string CancelPayment = "CancelPayment";
        
        public static string CannotAccessFile = "CannotAccessFile";
        
        public static string CannotAccessLocation = "CannotAccessLocation";
        
        public static string CannotSaveCustomerPhoto = "CannotSaveCustomerPhoto";
        
        public static string CannotUseFaceIdToAuthenticate = "CannotUseFaceIdToAuthenticate";
        
        public static string CannotUseFingerPrintToAuthenticate = "CannotUseFingerPrintToAuthenticate";
        
        public static string CardHolder = "CardHolder";
        
        public static string CardNumber = "CardNumber";
        
        public static string CardNumberInvalid = "CardNumberInvalid";
        
        public static string CardRegistration = "CardRegistration";
        
        public static string CardSelection = "CardSelection";
        
        public static string CardSuccessfullActivated = "CardSuccessfullActivated";
        
        public static string CardSuccessfullAdded = "CardSuccessfullAdded";
        
        public static string CardSuccessfullDeleted = "CardSuccessfullDeleted";
        
        public static string CardSuccessfullEdited = "CardSuccessfullEdited";
        
        public static string ChangeInfo = "ChangeInfo";
        
        public static string ChangeSecurityQuestions = "ChangeSecurityQuestions";
        
        public static string ChargeAmountFourDigits = "ChargeAmountFourDigits";
        
        public static string CheckAccountStatusOrCallBank = "CheckAccountStatusOrCallBank";
        
        public static string ConfirmAutoPay = "ConfirmAutoPay";
        
        public static string ConfirmCodeAndPhoneNumber = "ConfirmCodeAndPhoneNumber";
        
        public static string ConfirmCodeAndPhoneNumberBegin = "ConfirmCodeAndPhoneNumberBegin";
        
        public static string ConfirmSending = "ConfirmSending";
        
        public static string CreateUserAccount = "CreateUserAccount";
        
        public static string CurrentAmount = "CurrentAmount";
        
        public static string CurrentPassword = "CurrentPassword";
        
        public static string Cvv = "Cvv";
        
        public static string CvvValidation = "CvvValidation";
        
        public static string DeclineAnnul = "DeclineAnnul";
        
        public static string DeferredPayment = "DeferredPayment";
        
        public static string DeferredStoreCard = "DeferredStoreCard";
        
        public static string DeleteCardConfirmation = "DeleteCardConfirmation";
        
        public static string DeleteCardTester = "DeleteCardTester";
        
        public static string Denied = "Denied";
        
        public static string DetailTransaction = "DetailTransaction";
        
        public static string Discounts = "Discounts";
        
        public static string DownloadContentForFirstUsage = "DownloadContentForFirstUsage";
        
        public static string EditCard = "EditCard";
        
        public static string EditPassword = "EditPassword";
        
        public static string EditUser = "EditUser";
        
        public static string EnterCardActivationCode = "EnterCardActivationCode";
        
        public static string ErrorFirebaseToken = "ErrorFirebaseToken";
        
        public static string ExchangeRate = "ExchangeRate";
        
        public static string ExpirationDate = "ExpirationDate";
        
        public static string ExpirationDateMustBeGreatherThanActual = "ExpirationDateMustBeGreatherThanActual";
        
        public static string ExpirationDateValidation = "ExpirationDateValidation";
        
        public static string FaceIdError = "FaceIdError";
        
        public static string FaceIdNotRecognized = "FaceIdNotRecognized";
        
        public static string FacialRecognition = "FacialRecognition";
        
        public static string FallbackRequested = "FallbackRequested";
        
        public static string FilterStores = "FilterStores";
        
        public static string FingerprintError = "FingerprintError";
        
        public static string FingerprintNotRecognized = "FingerprintNotRecognized";
        
        public static string Following = "Following";
        
        public static string ForMail = "ForMail";
        
        public static string ForSecurityCompleteCardCvv = "ForSecurityCompleteCardCvv";
        
        public static string ForSecurityCompleteCardData = "ForSecurityCompleteCardData";
        
        public static string ForSecurityQuestions = "ForSecurityQuestions";
        
        public static string FourDigitChannels = "FourDigitChannels";
        
        public static string FutureInYourHands = "FutureInYourHands";
        
        public static string General = "General";
        
        public static string GenerateActivationCode = "GenerateActivationCode";
        
        public static string GenerateNewActivationCode = "GenerateNewActivationCode";
        
        public static string GooglePlayUnavailable = "GooglePlayUnavailable";
        
        public static string GooglePlayUnsupported = "GooglePlayUnsupported";
        
        public static string HaveAnnulmentRequest = "HaveAnnulmentRequest";
        
        public static string HaveMissingCvvCards = "HaveMissingCvvCards";
        
        public static string HaveMissingDataCards = "HaveMissingDataCards";
        
        public static string HaveNotActiveCards = "HaveNotActiveCards";
        
        public static string HaveNotCards = "HaveNotCards";
        
        public static string HaveP2PRequest = "HaveP2PRequest";
        
        public static string HavePaymentRequest = "HavePaymentRequest";
        
        public static string HavePromo = "HavePromo";
        
        public static string Help = "Help";
        
        public static string HidePassword = "HidePassword";
        
        public static string IHaveZentaTo = "IHaveZentaTo";
        
        public static string ImageCard = "ImageCard";
        
        public static string ImpossibleEncryptDataLoginAgain = "ImpossibleEncryptDataLoginAgain";
        
        public static string InitAutoPay = "InitAutoPay";
        
        public static string InsertAPhoneNumberToSendConfirmation = "InsertAPhoneNumberToSendConfirmation";
        
        public static string InsertZentaToPassword = "InsertZentaToPassword";
        
        public static string InsertZentaToPasswordToPay = "InsertZentaToPasswordToPay";
        
        public static string InsertToSendInformation = "InsertToSendInformation";
        
        public static string Invalid_Card = "Invalid_Card";
        
        public static string InvalidFaceIdForSavedUser = "InvalidFaceIdForSavedUser";
        
        public static string InvalidFingerPrintForSavedUser = "InvalidFingerPrintForSavedUser";
        
        public static string InvalidP2PCardSender = "InvalidP2PCardSender";
        
        public static string InvalidStoreCode = "InvalidStoreCode";
        
        public static string InvalidSyncAppInitAgain = "InvalidSyncAppInitAgain";
        
        public static string LastPurchases = "LastPurchases";
        
        public static string Limited = "Limited";
        
        public static string LimitedLocked = "LimitedLocked";
        
        public static string LinkDevice = "LinkDevice";
        
        public static string LinkedToNewPhone = "LinkedToNewPhone";
        
        public static string LinkNewDevice = "LinkNewDevice";
        
        public static string LinkToRecoveryAccount = "LinkToRecoveryAccount";
        
        public static string MaximumLengthField = "MaximumLengthField";
        
        public static string MissingCvv = "MissingCvv";
        
        public static string MissingData = "MissingData";
        
        public static string MonthOfGrace = "MonthOfGrace";
        
        public static string MyBalance = "MyBalance";
        
        public static string MyCards = "MyCards";
        
        public static string NewUser = "NewUser";
        
        public static string NoCardsToReceiveP2P = "NoCardsToReceiveP2P";
        
        public static string NoDeferredNormalPay = "NoDeferredNormalPay";
        
        public static string NoFilter = "NoFilter";
        
        public static string NoHaveCardsForP2P = "NoHaveCardsForP2P";
        
        public static string NoHavePayments = "NoHavePayments";
        
        public static string NoPromotions = "NoPromotions";
        
        public static string NoRegisteredCards = "NoRegisteredCards";
        
        public static string NoSearchResult = "NoSearchResult";
        
        public static string NotActiveCardForTest = "NotActiveCardForTest";
        
        public static string NotActiveCards = "NotActiveCards";
        
        public static string NotDeleteCard = "NotDeleteCard";
        
        public static string NotEditCard = "NotEditCard";
        
        public static string NotificationMessageExpiredCard = "NotificationMessageExpiredCard";
        
        public static string NotificationMessageMissingCvvCard = "NotificationMessageMissingCvvCard";
        
        public static string NotificationMessageNoActiveCard = "NotificationMessageNoActiveCard";
        
        public static string NotificationMessageNoCards = "NotificationMessageNoCards";
        
        public static string NotNotification = "NotNotification";
        
        public static string OptionForgot = "OptionForgot";
        
        public static string PasswordForgot = "PasswordForgot";
        
        public static string PasswordUse = "PasswordUse";
        
        public static string PaymentRequest = "PaymentRequest";
        
        public static string PaymentsAccepted = "PaymentsAccepted";
        
        public static string PaymentsFailed = "PaymentsFailed";
        
        public static string PaymentsMade = "PaymentsMade";
        
        public static string PaymentsPending = "PaymentsPending";
        
        public static string PaymentsReceived = "PaymentsReceived";
        
        public static string PaymentVoucher = "PaymentVoucher";
        
        public static string PayPtoP = "PayPtoP";
        
        public static string PendingActivation = "PendingActivation";
        
        public static string PendingApproval = "PendingApproval";
        
        public static string PermissionDeniedFor = "PermissionDeniedFor";
        
        public static string PermissionDeniedForIos = "PermissionDeniedForIos";
        
        public static string PhoneNotRegistered = "PhoneNotRegistered";
        
        public static string PhoneNumberRequired = "PhoneNumberRequired";
        
        public static string PhoneRegistered = "PhoneRegistered";
        
        public static string PhoneRegisteredWeb = "PhoneRegisteredWeb";
        
        public static string PhotoSuccessfullEdited = "PhotoSuccessfullEdited";
        
        public static string PleaseEditCardPutCvv = "PleaseEditCardPutCvv";
        
        public static string Promo = "Promo";
        
        public static string PromoCodeOpt = "PromoCodeOpt";
        
        public static string Purchases = "Purchases";
        
        public static string PutCodeOnCenterScreen = "PutCodeOnCenterScreen";
        
        public static string PutFaceId = "PutFaceId";
        
        public static string PutFingerPrint = "PutFingerPrint";
        
        public static string PutPhoneToSendConfirmation = "PutPhoneToSendConfirmation";
        
        public static string PutYourFourDigitsCodeForChangePassword = "PutYourFourDigitsCodeForChangePassword";
        
        public static string PutYourPasswordToAnnul = "PutYourPasswordToAnnul";
        
        public static string PutYourPasswordToPay = "PutYourPasswordToPay";
        
        public static string ReceivedAmount = "ReceivedAmount";
        
        public static string ReceiveMoney = "ReceiveMoney";
        
        public static string RecentPurchases = "RecentPurchases";
        
        public static string ReceptDetail = "ReceptDetail";
        
        public static string RechargeWallet = "RechargeWallet";
        
        public static string RegisteredCards = "RegisteredCards";
        
        public static string Reports = "Reports";
        
        public static string ResendEmail = "ResendEmail";
        
        public static string ResendSms = "ResendSms";
        
        public static string SaveChanges = "SaveChanges";
        
        public static string Scan = "Scan";
        
        public static string ScanCard = "ScanCard";
        
        public static string ScanQr = "ScanQr";
        
        public static string Searching = "Searching";
        
        public static string SearchStore = "SearchStore";
        
        public static string SearchZone = "SearchZone";
        
        public static string SecurityCode = "SecurityCode";
        
        public static string SelectAnAction = "SelectAnAction";
        
        public static string SelectCardReceiveP2P = "SelectCardReceiveP2P";
        
        public static string SelectedCard = "SelectedCard";
        
        public static string SelectFromGallery = "SelectFromGallery";
        
        public static string SelectMultiPromo = "SelectMultiPromo";
        
        public static string SelectOrScanStore = "SelectOrScanStore";
        
        public static string SelectStoreToPay = "SelectStoreToPay";
        
        public static string SendConfirmation = "SendConfirmation";
        
        public static string SendDetail = "SendDetail";
        
        public static string SendInformation = "SendInformation";
        
        public static string SendingRequest = "SendingRequest";
        
        public static string SendMoney = "SendMoney";
        
        public static string SendP2P = "SendP2P";
        
        public static string SetAsDefault = "SetAsDefault";
        
        public static string Settings = "Settings";
        
        public static string SettingsFaceId = "SettingsFaceId";
        
        public static string SettingsFingerprint = "SettingsFingerprint";
        
        public static string SmsValidationEditUser = "SmsValidationEditUser";
        
        public static string StoreAnnulmentRequest = "StoreAnnulmentRequest";
        
        public static string SuccessAnnulmentFrm = "SuccessAnnulmentFrm";
        
        public static string SuccessCall = "SuccessCall";
        
        public static string SuccessFrm = "SuccessFrm";
        
        public static string SuccessfullyUpdatedCard = "SuccessfullyUpdatedCard";
        
        public static string SuccessP2PFrm = "SuccessP2PFrm";
        
        public static string SuccessSendInformation = "SuccessSendInformation";
        
        public static string SuccessSendSms = "SuccessSendSms";
        
        public static string SureToDeleteCard = "SureToDeleteCard";
        
        public static string SwipeAndSelectToPay = "SwipeAndSelectToPay";
        
        public static string TakePhoto = "TakePhoto";
        
        public static string TooManyAttempsDeleteCardForSecurity = "TooManyAttempsDeleteCardForSecurity";
        
        public static string TooManyAttempts = "TooManyAttempts";
        
        public static string TouchToDeferPayment = "TouchToDeferPayment";
        
        public static string TransactionAnnulmentApproved = "TransactionAnnulmentApproved";
        
        public static string TransactionAnnulmentCanceled = "TransactionAnnulmentCanceled";
        
        public static string TransactionCardApproved = "TransactionCardApproved";
        
        public static string TransactionCardCanceled = "TransactionCardCanceled";
        
        public static string TransactionInfo = "TransactionInfo";
        
        public static string TransactionP2PApproved = "TransactionP2PApproved";
        
        public static string TransactionP2PCanceled = "TransactionP2PCanceled";
        
        public static string TransactionP2PRequest = "TransactionP2PRequest";
        
        public static string TransactionRequest = "TransactionRequest";
        
        public static string TransactionWithUserApproved = "TransactionWithUserApproved";
        
        public static string TransactionWithUserCanceled = "TransactionWithUserCanceled";
        
        public static string TxAnnulmentFrm = "TxAnnulmentFrm";
        
        public static string TxCancelCardFrm = "TxCancelCardFrm";
        
        public static string TxFrm = "TxFrm";
        
        public static string TxLockedCardFrm = "TxLockedCardFrm";
        
        public static string TxP2PFrm = "TxP2PFrm";
        
        public static string TxSuccessCardFrm = "TxSuccessCardFrm";
        
        public static string UnexistentStore = "UnexistentStore";
        
        public static string Unknown = "Unknown";
        
        public static string UnlinkDeveloper = "UnlinkDeveloper";
        
        public static string UnlinkPhoneMessage = "UnlinkPhoneMessage";
        
        public static string UnrecognizedFaceId = "UnrecognizedFaceId";
        
        public static string UnrecognizedFingerprint = "UnrecognizedFingerprint";
        
        public static string UnregisteredStores = "UnregisteredStores";
        
        public static string UpdateBankData = "UpdateBankData";
        
        public static string UsedCard = "UsedCard";
        
        public static string UserSuccessfullEdited = "UserSuccessfullEdited";
        
        public static string VerificationMailReset = "VerificationMailReset";
        
        public static string VerifyMailToValidateAndSendLink = "VerifyMailToValidateAndSendLink";
        
        public static string WaitUntilReadCode = "WaitUntilReadCode";
        
        public static string Wallet = "Wallet";
        
        public static string WillSendActivationCode = "WillSendActivationCode";
        
        public static string WriteActivationCodeAndAcceptTerms = "WriteActivationCodeAndAcceptTerms";
    }
}
