/*
 * Reads remote configuration from a Firebase Realtime Database and copies it into Settings. One
 * client, created with the singleton, serves both live subscriptions and one-shot reads; all
 * subscription events go through ConfigObserver. StartObserver follows the Supplier-group node of
 * one country, and a second call for the same country does nothing. ConfigObserver maps each
 * changed key to a setting and reloads the stored region catalog when a newer version arrives. It
 * also saves update info for the matching platform and publishes UpdateSearchMessenger when a
 * feature flag changes.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;
using MvvmCross;
using Firebase.Database;
using Firebase.Database.Streaming;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Sync;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using System.Collections.Generic;
using ZentaTo.Customer.Core.Model;

namespace ZentaTo.Customer.Core.Services.Sync
{
    public sealed class FirebaseDatabaseServices
    {
        private static FirebaseDatabaseServices _instance;
        private IDisposable _subscription;
        private bool _started;
        private readonly string _authToken = "YOUR_FIREBASE_AUTH_TOKEN";
        /// <summary>
        /// Read once, when the singleton is built, so a later change to Settings.FirebaseUrl does
        /// not affect the client.
        /// </summary>
        private readonly string _firebaseDatabaseUrl = Settings.FirebaseUrl.CompleteUrl();

        private FirebaseClient _firebase;
        private string _countryCode;
        private IDisposable _subscriptionOther;

        private FirebaseDatabaseServices()
        {
            var options = new FirebaseOptions
            {
                AuthTokenAsyncFactory = () => Task.FromResult(_authToken)
            };
            _firebase = new FirebaseClient(_firebaseDatabaseUrl, options);
            _subscription?.Dispose();
            _subscriptionOther?.Dispose();
        }

        public static FirebaseDatabaseServices Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FirebaseDatabaseServices();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Switching countries disposes the previous subscription before opening the new one, so
        /// only one country node is followed at a time. For example, code "AB" follows
        /// config/cAB/supplier/. _started is cleared during the switch and set again only after
        /// Subscribe returns.
        /// </summary>
        public void StartObserver(string countryCode)
        {
            if (IsStarted(countryCode))
                return;

            _subscription?.Dispose();
            _countryCode = countryCode;
            _started = false;
            _subscription = _firebase
                .Child($"config/c{countryCode}/{CustomerEnums.AppGroup.Supplier.ToString().ToLower()}/")
                .AsObservable<object>()
                .Subscribe(new ConfigObserver());
            
            _started = true;
        }

        /// <summary>
        /// Subscribes on the first call only; later calls keep the existing subscription.
        /// </summary>
        public void StartCatalogObserver()
        {
            if (_subscriptionOther == null)
            {
                _subscriptionOther = _firebase
                    .Child($"config/versions/")
                    .AsObservable<object>()
                    .Subscribe(new ConfigObserver());
            }
        }

        /// <summary>
        /// The returned subscription is not stored, so each call adds another listener on the
        /// update node.
        /// </summary>
        public void StartUpdateObserver()
        {
            _firebase
                .Child($"config/update/")
                .AsObservable<object>()
                .Subscribe(new ConfigObserver());
        }

        /// <summary>
        /// Returns CatRegionVersion = -1 when the read fails or no "versions" key comes back.
        /// Ordering by key with LimitToLast(1) fetches only the child whose key sorts last under
        /// config. For example, with keys "cAB", "update" and "versions", "versions" is the one
        /// returned.
        /// </summary>
        public async Task<CatalogVersionConfig> GetCatalogVersionAsync()
        {
            var version = new CatalogVersionConfig { CatRegionVersion = -1 };
            try
            {
                var config = await _firebase
                    .Child($"config/")
                    .OrderByKey()
                    .LimitToLast(1)
                    .OnceSingleAsync<Dictionary<string, CatalogVersionConfig>>();

                if (config.Keys.Contains("versions"))
                    version = config["versions"];
            }
            catch(Exception) { }
            return version;
        }

        /// <summary>
        /// Reads the link under the country's customer node rather than the Supplier node. Returns
        /// string.Empty on any failure.
        /// </summary>
        public async Task<string> GetTermsAsync(string region)
        {
            try
            {
                return await _firebase
                    .Child($"config/c{region}/customer/TermsUrl")
                    .OnceSingleAsync<string>();
            }
            catch(Exception) { }
            return string.Empty;
        }

        /// <summary>
        /// Blocks the calling thread until the one-shot read finishes, then copies the country
        /// settings in one pass. A failed read leaves Settings unchanged.
        /// </summary>
        public void InitConfig(string countryCode)
        {
            try
            {
                var config = _firebase
                    .Child($"config/c{countryCode}/")
                    .OrderByKey()
                    .EqualTo(CustomerEnums.AppGroup.Supplier.ToString().ToLower())
                    .LimitToFirst(1)
                    .OnceAsync<ConfigClient>().GetAwaiter().GetResult();

                // Only the child whose key matches the Supplier group is read. Settings change only
                // when that child is the lowercased Supplier group.
                if (config.IsNotNullOrEmpty())
                {
                    var conf = config.FirstOrDefault();
                    if (conf.Key == CustomerEnums.AppGroup.Supplier.ToString().ToLower())
                    {
                        Settings.Wallet = conf.Object.Wallet;
                        Settings.Currency = conf.Object.Currency;
                        Settings.P2p = conf.Object.P2Pv3;
                        Settings.IsoCode = conf.Object.isocode;
                        Settings.Symbol = conf.Object.Symbol;
                        Settings.TermsUrl = conf.Object.TermsUrl;
                        Settings.ReferredEnabled = conf.Object.Referred;
                        Settings.Autopay = conf.Object.Autopay;
                        Settings.ContactPhone = conf.Object.ContactPhone;
                        Settings.CashOut = conf.Object.CashOut;
                        Settings.SearchPeople = conf.Object.PeopleSearch;
                        Settings.Recharge = conf.Object.Recharge;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// True only when the last StartObserver call finished subscribing and was for this same
        /// country code.
        /// </summary>
        internal bool IsStarted(string countryCode)
        {
            return _started && countryCode == _countryCode;
        }

        /// <summary>
        /// Receives the events of all three subscriptions. Errors and completion are ignored.
        /// </summary>
        private class ConfigObserver : IObserver<FirebaseEvent<object>>
        {
            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            /// <summary>
            /// Keys are lowercased, so "Wallet" and "wallet" are handled alike. Flags parse with
            /// int.TryParse, which gives 0 on bad input. For example, "1" turns a flag on, while
            /// "True" or an empty string turns it off.
            /// </summary>
            public void OnNext(FirebaseEvent<object> value)
            {
                string parameter = value.Key.ToLower();
                switch (parameter)
                {
                    case "wallet":
                        int.TryParse(value.Object.ToString(), out int w);
                        Settings.Wallet = w != 0;
                        break;
                    case "autopay":
                        int.TryParse(value.Object.ToString(), out int ap);
                        Settings.Autopay = ap != 0;
                        break;
                    case "currency":
                        int.TryParse(value.Object.ToString(), out int c);
                        Settings.Currency = c;
                        break;
                    case "p2pv3":
                        int.TryParse(value.Object.ToString(), out int p);
                        Settings.P2p = p != 0;
                        break;
                    case "isocode":
                        Settings.IsoCode = value.Object.ToString();
                        break;
                    case "symbol":
                        Settings.Symbol = value.Object.ToString();
                        break;
                    case "cardcharge":
                        Settings.CardCharge = value.Object.ToString();
                        break;
                    case "termsurl":
                        Settings.TermsUrl = value.Object.ToString();
                        break;
                    // Reloads regions only when the received version is higher than the stored
                    // one. With 3 stored, receiving 4 reloads; receiving 3, or a value that fails
                    // to parse (0), does nothing.
                    case "catregionversion":
                        int.TryParse(value.Object.ToString(), out int rv);
                        if (rv > Settings.RegionVersion)
                            UpdateRegionCatalog(rv);
                        break;
                    case "referred":
                        int.TryParse(value.Object.ToString(), out int r);
                        Settings.ReferredEnabled = r != 0;
                        break;
                    case "contactphone":
                        Settings.ContactPhone = value.Object.ToString();
                        break;
                    // Both platform keys arrive on the update node, and only the key for the
                    // running platform is kept, so an Android device ignores customer_ios. The
                    // JSON value is turned into an UpdateConfig and stored through UpdateHelper.
                    case "customer_android":
                    case "customer_ios":
                        if ((Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid && value.Key.ToLower() == "customer_android")
                            || (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS && value.Key.ToLower() == "customer_ios"))
                        {

                            var update = JsonConvert.DeserializeObject<UpdateConfig>(value.Object.ToString());

                            var up = new UpdateHelper();
                            up.SaveUpdate(update);
                        }
                        break;
                    case "peoplesearch":
                        int.TryParse(value.Object.ToString(), out int s);
                        Settings.SearchPeople = s != 0;
                        break;
                    case "cashout":
                        int.TryParse(value.Object.ToString(), out int co);
                        Settings.CashOut = co != 0;
                        break;
                    case "recharge":
                        int.TryParse(value.Object.ToString(), out int re);
                        Settings.Recharge = re != 0;
                        break;
                }

                // Runs after the switch, so subscribers already see the new value. Only the
                // feature-toggle keys publish; currency, symbol and the other text values do not.
                if(new List<string>
                {
                    "wallet",
                    "p2pv3",
                    "autopay",
                    "peoplesearch",
                    "cashout",
                    "recharge"
                }.Contains(value.Key.ToLower()))
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new UpdateSearchMessenger(this));
            }



            /// <summary>
            /// Replaces all stored regions (delete=true) only when the fetch returns a non-empty
            /// result without errors, and only then moves RegionVersion forward. After a failed
            /// fetch, a later event with the same or a higher version triggers the reload again.
            /// </summary>
            private void UpdateRegionCatalog(int rv)
            {
                var response = CatalogData.GetRegions(0);
                if (response != null && !response.HasErrors && response.Result.Any())
                {
                    RealmDatabaseServices.Instance.Add<RegionDbRealm>(
                        response.Result.Select(x => x.ToRealm()).ToList(), true);
                    Settings.RegionVersion = rv;
                }
            }
        }
    }
}
