namespace ZentaTo.Resources.Common {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public static class Strings {
        
        public static string AbortedRequest = "AbortedRequest";
        
        public static string Accept = "Accept";
        
        public static string AccountNumber = "AccountNumber";
        
        public static string AccountSetting = "AccountSetting";
        
        public static string Activate = "Activate";
        
        public static string Activated = "Activated";
        
        public static string Amount = "Amount";
        
        public static string AmountIncludesTaxes = "AmountIncludesTaxes";
        
        public static string Annul = "Annul";
        
        public static string AnnulmentStore = "AnnulmentStore";
        
        public static string Answer = "Answer";
        
        public static string Authorization = "Authorization";
        
        public static string AutoPay = "AutoPay";
        
        public static string AutorizationNumber = "AutorizationNumber";
        
        public static string Bank = "Bank";
        
        public static string Brand = "Brand";
        
        public static string Camera = "Camera";
        
        public static string Cancel = "Cancel";
        
        public static string Card = "Card";
        
        public static string Categories = "Categories";
        
        public static string Change = "Change";
        
        public static string ChangeStore = "ChangeStore";
        
        public static string Charge = "Charge";
        
        public static string City = "City";
        
        public static string ClientCopy = "ClientCopy";
        
        public static string Close = "Close";
        
        public static string CloseSession = "CloseSession";
        
        public static string Commerce = "Commerce";
        
        public static string CompanyUniqueCode = "CompanyUniqueCode";
        
        public static string Confirm = "Confirm";
        
        public static string Connecting = "Connecting";
        
        public static string Continue = "Continue";
        
        public static string Copy = "Copy";
        
        public static string Country = "Country";
        
        public static string CreateUser = "CreateUser";
        
        public static string Credit = "Credit";
        
        public static string Currency = "Currency";
        
        public static string Customer = "Customer";
        
        public static string CustomerPswFormat = "CustomerPswFormat";
        
        public static string Date = "Date";
        
        public static string Debit = "Debit";
        
        public static string Decline = "Decline";
        
        public static string Deferred = "Deferred";
        
        public static string Description = "Description";
        
        public static string Details = "Details";
        
        public static string DeviceMustDownloadContent = "DeviceMustDownloadContent";
        
        public static string DocumentId = "DocumentId";
        
        public static string Done = "Done";
        
        public static string Download = "Download";
        
        public static string Edit = "Edit";
        
        public static string Email = "Email";
        
        public static string Error = "Error";
        
        public static string ErrorOcurred = "ErrorOcurred";
        
        public static string ExemptFromTax = "ExemptFromTax";
        
        public static string FieldNotAdmitSpecialCharacters = "FieldNotAdmitSpecialCharacters";
        
        public static string FilterBy = "FilterBy";
        
        public static string Finalize = "Finalize";
        
        public static string FindCustomer = "FindCustomer";
        
        public static string ForgotPassword = "ForgotPassword";
        
        public static string ForgotPasswordEmail = "ForgotPasswordEmail";
        
        public static string FrequentQuestions = "FrequentQuestions";
        
        public static string GrandTotal = "GrandTotal";
        
        public static string IncludeService = "IncludeService";
        
        public static string IncompleteRequest = "IncompleteRequest";
        
        public static string IncorrectResponseFormat = "IncorrectResponseFormat";
        
        public static string Information = "Information";
        
        public static string Interests = "Interests";
        
        public static string InvalidEmail = "InvalidEmail";
        
        public static string InvalidPhoneNumber = "InvalidPhoneNumber";
        
        public static string ItCanOnlyContainDigits = "ItCanOnlyContainDigits";
        
        public static string LastName = "LastName";
        
        public static string LblVoucherTaxes = "LblVoucherTaxes";
        
        public static string Location = "Location";
        
        public static string Login = "Login";
        
        public static string Logout = "Logout";
        
        public static string MerchantCode = "MerchantCode";
        
        public static string Month = "Month";
        
        public static string Months = "Months";
        
        public static string More = "More";
        
        public static string MultiPaymentDetail = "MultiPaymentDetail";
        
        public static string MustAccept = "MustAccept";
        
        public static string MustWriteValidNumber = "MustWriteValidNumber";
        
        public static string Name = "Name";
        
        public static string NextStep = "NextStep";
        
        public static string NotAvailable = "NotAvailable";
        
        public static string Of = "Of";
        
        public static string OnlyDigits = "OnlyDigits";
        
        public static string OptionalReference = "OptionalReference";
        
        public static string Original = "Original";
        
        public static string OtherCharge = "OtherCharge";
        
        public static string Password = "Password";
        
        public static string PasswordChange = "PasswordChange";
        
        public static string PasswordChangeSuccess = "PasswordChangeSuccess";
        
        public static string PasswordNew = "PasswordNew";
        
        public static string PasswordsNotMatch = "PasswordsNotMatch";
        
        public static string Pay = "Pay";
        
        public static string PaymentType = "PaymentType";
        
        public static string ZentaToSlogan = "ZentaToSlogan";
        
        public static string Pending = "Pending";
        
        public static string PendingOperation = "PendingOperation";
        
        public static string People = "People";
        
        public static string PermissionNeed = "PermissionNeed";
        
        public static string PersonalQuestion = "PersonalQuestion";
        
        public static string PhoneNumber = "PhoneNumber";
        
        public static string Photo = "Photo";
        
        public static string PhotoRequired = "PhotoRequired";
        
        public static string PreviousStep = "PreviousStep";
        
        public static string Purchase = "Purchase";
        
        public static string Question = "Question";
        
        public static string Rate = "Rate";
        
        public static string Receive = "Receive";
        
        public static string RecoverPassword = "RecoverPassword";
        
        public static string RecoverPasswordInfo = "RecoverPasswordInfo";
        
        public static string Reference = "Reference";
        
        public static string Register = "Register";
        
        public static string RegisterAction = "RegisterAction";
        
        public static string RememberMe = "RememberMe";
        
        public static string Remove = "Remove";
        
        public static string Report = "Report";
        
        public static string RequestPayment = "RequestPayment";
        
        public static string Required = "Required";
        
        public static string Retry = "Retry";
        
        public static string Sales = "Sales";
        
        public static string Save = "Save";
        
        public static string Search = "Search";
        
        public static string SecurityQuestions = "SecurityQuestions";
        
        public static string Select = "Select";
        
        public static string SelectABank = "SelectABank";
        
        public static string SelectCountry = "SelectCountry";
        
        public static string SelectCurrency = "SelectCurrency";
        
        public static string SelectTheCity = "SelectTheCity";
        
        public static string SelectTheProvince = "SelectTheProvince";
        
        public static string SelectTypeOfAccount = "SelectTypeOfAccount";
        
        public static string Seller = "Seller";
        
        public static string Send = "Send";
        
        public static string SendEmail = "SendEmail";
        
        public static string SendSms = "SendSms";
        
        public static string Services = "Services";
        
        public static string SessionExpired = "SessionExpired";
        
        public static string ShowPassword = "ShowPassword";
        
        public static string ShowVoucher = "ShowVoucher";
        
        public static string SignUpSuccessfully = "SignUpSuccessfully";
        
        public static string State = "State";
        
        public static string Status = "Status";
        
        public static string Store = "Store";
        
        public static string StoreCopy = "StoreCopy";
        
        public static string Stores = "Stores";
        
        public static string StoreToCustomer = "StoreToCustomer";
        
        public static string Subtotal = "Subtotal";
        
        public static string Surnames = "Surnames";
        
        public static string Synchronizing = "Synchronizing";
        
        public static string Tax = "Tax";
        
        public static string Taxable = "Taxable";
        
        public static string Terminal = "Terminal";
        
        public static string TermsAndCondition = "TermsAndCondition";
        
        public static string Time = "Time";
        
        public static string Tip = "Tip";
        
        public static string TodayAt = "TodayAt";
        
        public static string Total = "Total";
        
        public static string TransactionId = "TransactionId";
        
        public static string TransactionNumber = "TransactionNumber";
        
        public static string TypeOfAccount = "TypeOfAccount";
        
        public static string UnknownError = "UnknownError";
        
        public static string Update = "Update";
        
        public static string UpdateAvailableNoRequired = "UpdateAvailableNoRequired";
        
        public static string UpdateAvailableRequired = "UpdateAvailableRequired";
        
        public static string UpdatedData = "UpdatedData";
        
        public static string User = "User";
        
        public static string ValueNoIncludeIva = "ValueNoIncludeIva";
        
        public static string VAT = "VAT";
        
        public static string Verify = "Verify";
        
        public static string VerifyPassword = "VerifyPassword";
        
        public static string Version = "Version";
        
        public static string VoucherRate0 = "VoucherRate0";
        
        public static string VoucherRatePercent = "VoucherRatePercent";
        
        public static string VoucherRateZero = "VoucherRateZero";
        
        public static string VoucherShortText = "VoucherShortText";
        
        public static string VoucherSubtotal = "VoucherSubtotal";
        
        public static string VoucherText = "VoucherText";
        
        public static string VoucherTotal = "VoucherTotal";
        
        public static string WaitingApproval = "WaitingApproval";
        
        public static string Warning = "Warning";
        
        public static string Welcome = "Welcome";
        
        public static string WriteOrReadFiles = "WriteOrReadFiles";
        
        public static string Year = "Year";
        
        public static string Yes = "Yes";
        
        public static string YouMustAgreeTheTerms = "YouMustAgreeTheTerms";
        
        public static string Your = "Your";
        
        public static string CellPhone = "CellPhone";
        
        public static string YouForgotPassword = "YouForgotPassword";
    }
}
