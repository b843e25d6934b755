/*
 * Exposes app-wide preferences as static properties, each reading and writing one key of
 * CrossSettings.Current with a fixed fallback. Keys come either from the private constants below
 * or from the property name lowercased. DeviceToken is the exception: it uses its name exactly as
 * written, so renaming any nameof-based property moves it to a new, empty key. The tokens stored
 * here are what IsAuthenticated checks and DisableAuthentication clears. The REST client's own
 * copy of the access token is updated separately through ZentaToRest.UpdateAuthToken. Stored
 * values persist across launches until they are overwritten.
 */
using ZentaTo.Customer.Core.Business;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using Xamarin.Essentials;

namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Typed access to values kept in device settings through Plugin.Settings, and to the two secrets
    /// kept in secure storage. Each getter returns its default until a value is first written.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Fallbacks for the getters that use the key constants. Changing one alters what every
        /// install without a stored value reads, but leaves stored values untouched.
        /// </summary>
        private static readonly bool FirstTimeLaunchDefault = true;
        private static readonly decimal MobileLatitudeDefault = default;
        private static readonly decimal MobileLongitudeDefault = default;
        private static readonly string AuthorizationTokenDefault = string.Empty;
        private static readonly string RefreshTokenDefault = string.Empty;
        private static readonly int FingerPrintAvailableDefault = 0;
        private static readonly string FingerPrintPasswordDefault = string.Empty;
        private static readonly string ClientNameDefault = string.Empty;
        private static readonly string ClientLastNameDefault = string.Empty;
        private static readonly string PhoneNumberShortDefault = string.Empty;
        private static readonly string ImageDefault = "http//abcx.cu";
        private static readonly int CountryDefault = 0;
        private static readonly string MutantDefault = string.Empty;
        private static readonly string UserGuidDefault = string.Empty;
        private static readonly string ReferredCodeDefault = string.Empty;
        /// <summary>
        /// Environment fallbacks, used until AuthUrl, ApiUrl, FirebaseUrl or WalletUrl is written.
        /// </summary>
        private static readonly string AuthUrlDefault = "https://auth.paygateway.example/";
        private static readonly string ApiUrlDefault = "https://core.paygateway.example/";
        private static readonly string FirebaseUrlDefault = "https://zentato-environment.example/";
        private static readonly string WalletUrlDefault = "https://wallet.example/";

        /// <summary>
        /// Values of FingerPrintAvailable once a check has run; 0 (the default) means not checked.
        /// </summary>
        public const int STATUS_ENABLED = (int)FingerprintAvailabilityPreference.Available;
        public const int STATUS_DISABLED = (int)FingerprintAvailabilityPreference.Unavailable;

        /// <summary>
        /// Read again on each access. Every property below goes through this instance, except the
        /// two values kept in secure storage.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        #region Setting Constants

        //General
        private const string FirstTimeLaunchKey = "first_time_launch";
        private const string MobileLatitudeKey = "mobile_latitude";
        private const string MobileLongitudeKey = "mobile_longitude";

        //Authentication
        private const string AuthorizationTokenKey = "authorization_token";
        private const string RefreshTokenKey = "refresh_token";
        private const string FingerPrintAvailableKey = "fingerprint_availability_key";
        /// <summary>
        /// Used as the SecureStorage key by FingerPrintPassword, not as a settings key.
        /// </summary>
        private const string FingerPrintPasswordKey = "fingerprint_password_key";

        //Customer
        private const string ClientNameKey = "client_name";
        private const string ClientLastNameKey = "client_lastnames";
        private const string PhoneNumberShortKey = "phonenumber_short";
        private const string ImageKey = "user_image";
        private const string CountryKey = "user_country";
        private const string MutantKey = "user_mutant";
        private const string UserGuidKey = "user_guid";
        private const string ReferredCodeKey = "referred_code";

        //Environment
        private const string AuthUrlKey = "auth_url";
        private const string ApiUrlKey = "api_url";
        private const string FirebaseUrlKey = "firebase_url";
        private const string WalletUrlKey = "wallet_url";
        #endregion

        /// <summary>
        /// Stored under "currency", the lowercased property name. It reads 1 until UpdateUserData
        /// writes the Id of the chosen currency.
        /// </summary>
        public static int Currency
        {
            get { return AppSettings.GetValueOrDefault((nameof(Currency)).ToLower(), 1); }
            set { AppSettings.AddOrUpdateValue((nameof(Currency)).ToLower(), value); }
        }

        /// <summary>
        /// Symbol and IsoCode are overwritten together with Currency by UpdateUserData, so once a
        /// profile has loaded the three describe the same currency.
        /// </summary>
        public static string Symbol
        {
            get { return AppSettings.GetValueOrDefault((nameof(Symbol)).ToLower(), "$"); }
            set { AppSettings.AddOrUpdateValue((nameof(Symbol)).ToLower(), value); }
        }

        public static string IsoCode
        {
            get { return AppSettings.GetValueOrDefault((nameof(IsoCode)).ToLower(), "USD"); }
            set { AppSettings.AddOrUpdateValue((nameof(IsoCode)).ToLower(), value); }
        }

        /// <summary>
        /// The flags P2p, Autopay, ReferredEnabled, CashOut, SearchPeople and Recharge default to
        /// false, so each stays off until a stored value turns it on. Wallet alone defaults to
        /// true.
        /// </summary>
        public static bool P2p
        {
            get { return AppSettings.GetValueOrDefault((nameof(P2p)).ToLower(), false); }
            set { AppSettings.AddOrUpdateValue((nameof(P2p)).ToLower(), value); }
        }

        public static bool Wallet
        {
            get { return AppSettings.GetValueOrDefault((nameof(Wallet)).ToLower(), true); }
            set { AppSettings.AddOrUpdateValue((nameof(Wallet)).ToLower(), value); }
        }

        public static bool Autopay
        {
            get { return AppSettings.GetValueOrDefault((nameof(Autopay)).ToLower(), false); }
            set { AppSettings.AddOrUpdateValue((nameof(Autopay)).ToLower(), value); }
        }

        /// <summary>
        /// Reads a fixed terms address until another one is stored.
        /// </summary>
        public static string TermsUrl
        {
            get { return AppSettings.GetValueOrDefault((nameof(TermsUrl)).ToLower(), "https://legal.example/terms/"); }
            set { AppSettings.AddOrUpdateValue((nameof(TermsUrl)).ToLower(), value); }
        }

        public static int RegionVersion
        {
            get { return AppSettings.GetValueOrDefault((nameof(RegionVersion)).ToLower(), 0); }
            set { AppSettings.AddOrUpdateValue((nameof(RegionVersion)).ToLower(), value); }
        }

        /// <summary>
        /// Stored as text, not a number; the fallback is the string "1".
        /// </summary>
        public static string CardCharge
        {
            get { return AppSettings.GetValueOrDefault((nameof(CardCharge)).ToLower(), "1"); }
            set { AppSettings.AddOrUpdateValue((nameof(CardCharge)).ToLower(), value); }
        }

        public static bool ReferredEnabled
        {
            get { return AppSettings.GetValueOrDefault((nameof(ReferredEnabled)).ToLower(), false); }
            set { AppSettings.AddOrUpdateValue((nameof(ReferredEnabled)).ToLower(), value); }
        }

        public static bool NavigatedToPay
        {
            get { return AppSettings.GetValueOrDefault((nameof(NavigatedToPay)).ToLower(), false); }
            set { AppSettings.AddOrUpdateValue((nameof(NavigatedToPay)).ToLower(), value); }
        }

        /// <summary>
        /// Reads true only when Wallet is also true. After setting SelectWallet to true while
        /// Wallet is false, the getter returns false. It returns true again once Wallet is set back
        /// to true, because the stored value is kept.
        /// </summary>
        public static bool SelectWallet
        {
            get => Wallet && AppSettings.GetValueOrDefault((nameof(SelectWallet)).ToLower(), false);
            set => AppSettings.AddOrUpdateValue((nameof(SelectWallet)).ToLower(), value);
        }

        public static string ContactPhone
        {
            get => AppSettings.GetValueOrDefault((nameof(ContactPhone)).ToLower(), string.Empty);
            set => AppSettings.AddOrUpdateValue((nameof(ContactPhone)).ToLower(), value);
        }

        public static bool CashOut
        {
            get => AppSettings.GetValueOrDefault((nameof(CashOut)).ToLower(), false);
            set => AppSettings.AddOrUpdateValue((nameof(CashOut)).ToLower(), value);
        }

        public static bool SearchPeople
        {
            get => AppSettings.GetValueOrDefault((nameof(SearchPeople)).ToLower(), false);
            set => AppSettings.AddOrUpdateValue((nameof(SearchPeople)).ToLower(), value);
        }

        public static bool Recharge
        {
            get => AppSettings.GetValueOrDefault((nameof(Recharge)).ToLower(), false);
            set => AppSettings.AddOrUpdateValue((nameof(Recharge)).ToLower(), value);
        }

        /// <summary>
        /// An int counter with fallback 0, whereas DaysPrompt below is stored as a string with
        /// fallback "0".
        /// </summary>
        public static int Launched
        {
            get => AppSettings.GetValueOrDefault((nameof(Launched)).ToLower(), 0);
            set => AppSettings.AddOrUpdateValue((nameof(Launched)).ToLower(), value);
        }

        public static string DaysPrompt
        {
            get => AppSettings.GetValueOrDefault((nameof(DaysPrompt)).ToLower(), "0");
            set => AppSettings.AddOrUpdateValue((nameof(DaysPrompt)).ToLower(), value);
        }

        #region General Settings

        /// <summary>
        /// Stored as a decimal with fallback 0, so a position of 0,0 cannot be told apart from an
        /// unset one.
        /// </summary>
        public static decimal MobileLatitude
        {
            get { return AppSettings.GetValueOrDefault(MobileLatitudeKey, MobileLatitudeDefault); }
            set { AppSettings.AddOrUpdateValue(MobileLatitudeKey, value); }
        }

        public static decimal MobileLongitude
        {
            get { return AppSettings.GetValueOrDefault(MobileLongitudeKey, MobileLongitudeDefault); }
            set { AppSettings.AddOrUpdateValue(MobileLongitudeKey, value); }
        }

        /// <summary>
        /// Falls back to true, so a fresh install, or one whose settings were cleared, reads as a
        /// first launch until false is written.
        /// </summary>
        public static bool FirstTimeLaunch
        {
            get { return AppSettings.GetValueOrDefault(FirstTimeLaunchKey, FirstTimeLaunchDefault); }
            set { AppSettings.AddOrUpdateValue(FirstTimeLaunchKey, value); }
        }

        /// <summary>
        /// Reads DateTime.MinValue while no sync time is stored. SaveOrUpdateUser sets this and
        /// LastWalletSynced to one hour before now when a different phone number is saved.
        /// </summary>
        public static DateTime LastCardSynced
        {
            get { return AppSettings.GetValueOrDefault((nameof(LastCardSynced)).ToLower(), new DateTime()); }
            set { AppSettings.AddOrUpdateValue((nameof(LastCardSynced)).ToLower(), value); }
        }

        public static DateTime LastWalletSynced
        {
            get { return AppSettings.GetValueOrDefault((nameof(LastWalletSynced)).ToLower(), new DateTime()); }
            set { AppSettings.AddOrUpdateValue((nameof(LastWalletSynced)).ToLower(), value); }
        }

        public static bool InLogin
        {
            get { return AppSettings.GetValueOrDefault((nameof(InLogin)).ToLower(), false); }
            set { AppSettings.AddOrUpdateValue((nameof(InLogin)).ToLower(), value); }
        }

        public static string ExternalAppData
        {
            get { return AppSettings.GetValueOrDefault((nameof(ExternalAppData)).ToLower(), string.Empty); }
            set { AppSettings.AddOrUpdateValue((nameof(ExternalAppData)).ToLower(), value); }
        }

        public static string LinkForShare
        {
            // UpdateUserData fills this from the profile's referral link.
            get { return AppSettings.GetValueOrDefault((nameof(LinkForShare)).ToLower(), string.Empty); }
            set { AppSettings.AddOrUpdateValue((nameof(LinkForShare)).ToLower(), value); }
        }

        public static string LinkForPayment
        {
            // Cleared by DisableAuthentication, so it does not outlive a sign-out.
            get { return AppSettings.GetValueOrDefault((nameof(LinkForPayment)).ToLower(), string.Empty); }
            set { AppSettings.AddOrUpdateValue((nameof(LinkForPayment)).ToLower(), value); }
        }

        public static string MessagePush
        {
            get { return AppSettings.GetValueOrDefault((nameof(MessagePush)).ToLower(), string.Empty); }
            set { AppSettings.AddOrUpdateValue((nameof(MessagePush)).ToLower(), value); }
        }

        public static bool DoHaveAwaitTask
        {
            get { return AppSettings.GetValueOrDefault((nameof(DoHaveAwaitTask)).ToLower(), false); }
            set { AppSettings.AddOrUpdateValue((nameof(DoHaveAwaitTask)).ToLower(), value); }
        }

        /// <summary>
        /// Written together with UpdateVersion and UpdateMessage by UpdateHelper.SaveUpdate. When
        /// this is true, the other two come from the required-update part of the config.
        /// </summary>
        public static bool IsRequiredUpdate
        {
            get { return AppSettings.GetValueOrDefault((nameof(IsRequiredUpdate)).ToLower(), false); }
            set { AppSettings.AddOrUpdateValue((nameof(IsRequiredUpdate)).ToLower(), value); }
        }

        public static string UpdateVersion
        {
            get { return AppSettings.GetValueOrDefault((nameof(UpdateVersion)).ToLower(), string.Empty); }
            set { AppSettings.AddOrUpdateValue((nameof(UpdateVersion)).ToLower(), value); }
        }

        public static string UpdateMessage
        {
            get { return AppSettings.GetValueOrDefault((nameof(UpdateMessage)).ToLower(), string.Empty); }
            set { AppSettings.AddOrUpdateValue((nameof(UpdateMessage)).ToLower(), value); }
        }

        /// <summary>
        /// Reads and writes block the calling thread until the secure-storage task finishes,
        /// through Result and Wait. A missing entry reads as an empty string.
        /// </summary>
        public static string DatabaseEncryptionKey
        {
            // This key uses the exact property name without lowercasing, unlike most keys here. It is kept
            // in secure storage (encrypted with a key the Android Keystore holds), not in plain settings.
            get { return SecureStorage.GetAsync("DatabaseEncryptionKey").Result ?? string.Empty; }
            set { SecureStorage.SetAsync("DatabaseEncryptionKey", value).Wait(); }
        }
        #endregion

        #region Authentication Settings

        /// <summary>
        /// Writing this only changes the stored copy. SaveOrUpdateUser and DisableAuthentication
        /// also call ZentaToRest.UpdateAuthToken, so the REST client uses the same value.
        /// </summary>
        public static string AuthToken
        {
            get { return AppSettings.GetValueOrDefault(AuthorizationTokenKey, AuthorizationTokenDefault); }
            set { AppSettings.AddOrUpdateValue(AuthorizationTokenKey, value); }
        }

        /// <summary>
        /// Must be non-empty, along with AuthToken, for IsAuthenticated to return true.
        /// </summary>
        public static string RefreshToken
        {
            get { return AppSettings.GetValueOrDefault(RefreshTokenKey, RefreshTokenDefault); }
            set { AppSettings.AddOrUpdateValue(RefreshTokenKey, value); }
        }

        public static int FingerPrintAvailable
        {
            get { return AppSettings.GetValueOrDefault(FingerPrintAvailableKey, FingerPrintAvailableDefault); }
            set { AppSettings.AddOrUpdateValue(FingerPrintAvailableKey, value); }
        }

        public static string FingerPrintPassword
        {
            // Kept in secure storage like the database key: it signs in as the password does.
            get { return SecureStorage.GetAsync(FingerPrintPasswordKey).Result ?? FingerPrintPasswordDefault; }
            // Writing string.Empty stores an empty entry, which reads back as empty just as a
            // missing entry does. DisableAuthentication clears the value this way.
            set { SecureStorage.SetAsync(FingerPrintPasswordKey, value).Wait(); }
        }

        /// <summary>
        /// The key is "DeviceToken" exactly as written, not lowercased like the other nameof keys.
        /// </summary>
        public static string DeviceToken
        {
            get { return AppSettings.GetValueOrDefault(nameof(DeviceToken), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(DeviceToken), value); }
        }
        #endregion

        #region Customer Settings

        /// <summary>
        /// UpdateUserData passes the trimmed profile name here, or null when the profile has no
        /// name.
        /// </summary>
        public static string ClientName
        {
            get { return AppSettings.GetValueOrDefault(ClientNameKey, ClientNameDefault); }
            set { AppSettings.AddOrUpdateValue(ClientNameKey, value); }
        }

        public static string ClientLastName
        {
            get { return AppSettings.GetValueOrDefault(ClientLastNameKey, ClientLastNameDefault); }
            set { AppSettings.AddOrUpdateValue(ClientLastNameKey, value); }
        }

        /// <summary>
        /// Holds the country code and number joined together. For example, "12" + "3456" is stored
        /// as "123456", while PhoneNumberShort holds "3456". FormatPhoneNumber needs the short form
        /// to appear after a non-empty prefix of this value.
        /// </summary>
        public static string PhoneNumber
        {
            get { return AppSettings.GetValueOrDefault((nameof(PhoneNumber)).ToLower(), string.Empty); }
            set { AppSettings.AddOrUpdateValue((nameof(PhoneNumber)).ToLower(), value); }
        }

        public static string PhoneNumberShort
        {
            get { return AppSettings.GetValueOrDefault(PhoneNumberShortKey, PhoneNumberShortDefault); }
            set { AppSettings.AddOrUpdateValue(PhoneNumberShortKey, value); }
        }

        /// <summary>
        /// UpdateUserData overwrites this only when updateImage is true and the profile carries a
        /// non-empty image.
        /// </summary>
        public static string Image
        {
            get { return AppSettings.GetValueOrDefault(ImageKey, ImageDefault); }
            set { AppSettings.AddOrUpdateValue(ImageKey, value); }
        }

        /// <summary>
        /// Set to the country id passed to SaveOrUpdateUser; it reads 0 until then.
        /// </summary>
        public static int Country
        {
            get { return AppSettings.GetValueOrDefault(CountryKey, CountryDefault); }
            set { AppSettings.AddOrUpdateValue(CountryKey, value); }
        }

        /// <summary>
        /// Base64 text of the key bytes made by UserHelper.GenerateMutant; it is empty until that
        /// call succeeds.
        /// </summary>
        public static string Mutant
        {
            get { return AppSettings.GetValueOrDefault(MutantKey, MutantDefault); }
            set { AppSettings.AddOrUpdateValue(MutantKey, value); }
        }

        public static string UserGuid
        {
            get { return AppSettings.GetValueOrDefault(UserGuidKey, UserGuidDefault); }
            set { AppSettings.AddOrUpdateValue(UserGuidKey, value); }
        }

        public static string ReferredCode
        {
            get { return AppSettings.GetValueOrDefault(ReferredCodeKey, ReferredCodeDefault); }
            set { AppSettings.AddOrUpdateValue(ReferredCodeKey, value); }
        }

        /// <summary>
        /// Falls back to null rather than string.Empty like the other strings, so readers get null
        /// until a value is written.
        /// </summary>
        public static string TransferData
        {
            get { return AppSettings.GetValueOrDefault((nameof(TransferData)).ToLower(), null); }
            set { AppSettings.AddOrUpdateValue((nameof(TransferData)).ToLower(), value); }
        }

        #region Environment Settings

        /// <summary>
        /// Base address of the token service. The REST clients read it once, when first built.
        /// </summary>
        public static string AuthUrl
        {
            get { return AppSettings.GetValueOrDefault(AuthUrlKey, AuthUrlDefault); }
            set { AppSettings.AddOrUpdateValue(AuthUrlKey, value); }
        }

        /// <summary>
        /// Base address of the API; all api/... calls are relative to it.
        /// </summary>
        public static string ApiUrl
        {
            get { return AppSettings.GetValueOrDefault(ApiUrlKey, ApiUrlDefault); }
            set { AppSettings.AddOrUpdateValue(ApiUrlKey, value); }
        }

        /// <summary>
        /// Address of the Realtime Database, read when FirebaseDatabaseServices is first built.
        /// </summary>
        public static string FirebaseUrl
        {
            get { return AppSettings.GetValueOrDefault(FirebaseUrlKey, FirebaseUrlDefault); }
            set { AppSettings.AddOrUpdateValue(FirebaseUrlKey, value); }
        }

        /// <summary>
        /// Base address of the wallet site, whose auth?token=... page lists the wallet movements.
        /// </summary>
        public static string WalletUrl
        {
            get { return AppSettings.GetValueOrDefault(WalletUrlKey, WalletUrlDefault); }
            set { AppSettings.AddOrUpdateValue(WalletUrlKey, value); }
        }

        #endregion

        /// <summary>
        /// Signs out locally by clearing both tokens and the payment link and emptying the REST
        /// client's token, so IsAuthenticated returns false afterwards. The fingerprint password is
        /// cleared too unless false is passed; DisableAuthentication(false) keeps it.
        /// </summary>
        public static void DisableAuthentication(bool withFingerprint = true)
        {
            AuthToken = string.Empty;
            ZentaToRest.UpdateAuthToken(string.Empty);
            RefreshToken = string.Empty;
            LinkForPayment = string.Empty;

            if (withFingerprint)
                FingerPrintPassword = string.Empty;
        }

        /// <summary>
        /// True only when both tokens are non-empty, so an access token without a refresh token
        /// counts as signed out. Token expiry is not checked here.
        /// </summary>
        public static bool IsAuthenticated() => 
            (!string.IsNullOrEmpty(AuthToken) && !string.IsNullOrEmpty(RefreshToken));
            #endregion
    }
}
