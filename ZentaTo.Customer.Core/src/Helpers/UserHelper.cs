/*
 * Keeps the user's local state in step with server data. SaveOrUpdateUser clears cached transfer
 * contacts, wipes cards and wallets when a different phone number is saved, and stores the number
 * and tokens. GenerateMutant needs that phone number already stored before it can save its derived
 * key. UpdateUserData copies profile, currency and card data, and FormatPhoneNumber renders the
 * stored number for display.
 */
using MvvmCross;
using MvvmCross.Base;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Vm;
using ZentaTo.Shared.Vm;
using System;
using System.Text;
using System.Linq;
using Convert = System.Convert;

namespace ZentaTo.Customer.Core.Helpers
{
    public class UserHelper
    {
        public static bool GenerateMutant(string password, string phoneNumber, string data)
        {
            try
            {
                var utils = Mvx.IoCProvider.Resolve<ICryptoServices>();
                // The password feeds GetClientCredential twice, as text and as its UTF-8 bytes.
                // Item1 and the length of Item2 then drive the decryption.
                var clientCredentials = utils.GetClientCredential(password, Encoding.UTF8.GetBytes(password));
                var responseEncrypted = Convert.FromBase64String(data);
                var deserialized = Mvx.IoCProvider.Resolve<IMvxJsonConverter>()
                    .DeserializeObject<string[]>(utils.SimpleDecryptWithPassword(responseEncrypted,
                        clientCredentials.Item1, clientCredentials.Item2.Length));
                var mutant = utils.GenerateMobileKey(deserialized.ToList());
                UpdateMutantLocalDb(mutant);
            }
            catch (Exception exception)
            {
                // Any failure is logged as non-fatal and reported as false. Examples include data
                // that isn't Base64, decrypted text that isn't a JSON string array, or no stored
                // phone number.
                var crashServices = Mvx.IoCProvider.Resolve<ICrashServices>();
                crashServices.LogNoFatalException(exception,
                    "Error al generar llave mutant");
                return false;
            }

            return true;
        }

        private static void UpdateMutantLocalDb(byte[] mutant)
        {
            // This throw becomes a false result in GenerateMutant, so this path writes Mutant only
            // once a phone number is stored.
            if (string.IsNullOrEmpty(Settings.PhoneNumber))
                throw new Exception("Database user´s not exists");

            Settings.Mutant = Convert.ToBase64String(mutant);
        }

        public static void SaveOrUpdateUser(CustomerAuthTokenVm deserialized, int countryId, string countryCode, string phoneNumber)
        {
            var databaseInstance = RealmDatabaseServices.Instance;

            databaseInstance.Execute(realm =>
            {
                using (var transaction = realm.BeginWrite())
                {
                    realm.RemoveAll<LastTransferDbRealm>();

                    // For example, with "123456" stored, a new call with code "12" and number
                    // "7890" gives "127890", so cards and wallets are wiped. An empty stored
                    // number, as before the first save, keeps them.
                    if ((!string.IsNullOrEmpty(Settings.PhoneNumber)) &&
                        (Settings.PhoneNumber != countryCode + phoneNumber))
                    {
                        realm.RemoveAll<CardDbRealm>();
                        realm.RemoveAll<WalletDbRealm>();
                        var date = DateTime.Now.AddHours(-1);
                        Settings.LastWalletSynced = date;
                        Settings.LastCardSynced = date;
                    }
                    // All removals commit together. An exception before Commit leaves the
                    // transaction uncommitted, and disposing it rolls it back.
                    transaction.Commit();
                }
            });

            // Settings are written only after the database step, so a failure there leaves the
            // previous phone number and tokens in place.
            Settings.Country = countryId;
            Settings.PhoneNumber = countryCode + phoneNumber;
            Settings.PhoneNumberShort = phoneNumber;
            Settings.AuthToken = deserialized.Access_token;
            ZentaToRest.UpdateAuthToken(deserialized.Access_token);
            Settings.RefreshToken = deserialized.Refresh_token;
        }

        public static void UpdateUserData(string phoneNumberCode, InitialData userData, bool updateImage = true)
        {
            // Every exception below is swallowed. Fields written before a failure stay updated and
            // later ones keep their old values. A null userData throws on its first use and
            // changes nothing.
            try
            {
                if (updateImage && !string.IsNullOrEmpty(userData.Image))
                {
                    Settings.Image = userData.Image.UrlForImage();
                }

                Settings.ClientName = userData.Name?.Trim();
                Settings.ClientLastName = userData.LastName?.Trim();
                Settings.UserGuid = userData?.Guid;
                Settings.LinkForShare = userData?.ReferredLink;
                var currency = userData?.Currencies;
                if (currency.IsNotNullOrEmpty())
                {
                    // Picks the currency flagged Default, or else the first one; for example, [A,
                    // B(default)] gives B. Its Id, IsoCodeA and Symbol become the app currency.
                    var currencyEntity = userData.Currencies.FirstOrDefault(x => x.Default) ?? userData.Currencies.FirstOrDefault();
                    Settings.Currency = currencyEntity.Id;
                    Settings.IsoCode = currencyEntity.IsoCodeA;
                    Settings.Symbol = currencyEntity.Symbol;
                    var currencies = currency.Select(currency =>
                            new CurrencyDbRealm
                            {
                                Id = currency.Id,
                                Name = currency.IsoCodeA,
                                Symbol = currency.Symbol,
                                Min = (double)currency.Min,
                                Default = currency.Default
                            })
                        .ToList();
                    // The stored currencies are replaced by these, so none is duplicated.
                    RealmDatabaseServices.Instance.Add(currencies, true);
                }

                // Runs even when the profile has no currencies, and passes the cards on as they
                // are, possibly null.
                CardHelper.UpdateCards(userData?.Cards);
            }
            catch (Exception)
            {
                //ignored
            }
        }

        public static string FormatPhoneNumber()
        {
            if (!string.IsNullOrEmpty(Settings.PhoneNumber))
            {
                var phoneNumber = Settings.PhoneNumberShort;
                var fullPhoneNumber = Settings.PhoneNumber;

                // For example, PhoneNumber "123456" and PhoneNumberShort "3456" give index 2 and
                // "(+12) 3456". An index of 0, which an empty short number also produces, or an
                // index of -1 gives an empty string.
                var index = fullPhoneNumber.IndexOf(phoneNumber);

                if ((index != -1) && (index > 0))
                {
                    return $"(+{fullPhoneNumber.Substring(0, index)}) {phoneNumber}";
                }
            }
            return string.Empty;
        }
    }
}
