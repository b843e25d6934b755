/*
 * Groups static helpers for the customer app: phone and amount text parsing, Base64 conversion,
 * HTML text for labels, Firebase topic subscription, share-link retrieval, permission prompts,
 * first-screen routing, voucher display by region, and QR or store lookups. Most helpers resolve
 * their services from the MvvmCross container when they are called, so the container must be set
 * up before they run. Several methods read and write the shared `Settings` store. Share links, for
 * example, are cached there after the first server call, and routing reads the phone number and
 * authentication state from it. Server failures usually go to `ValidationHandler` for display, or
 * to the crash service as non-fatal logs.
 */
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Navigation;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Sync;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.ViewModel.Register;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.Vm;
using ZentaTo.Shared.Vm;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PhoneNumbers;
using static CustomerEnums;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;
using CatCustomerV3Strings = ZentaTo.Resources.CatCustomerV3.Strings;

namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Clase helper que contiene metodos de extension para realizar operaciones
    /// genericas.
    /// </summary>
    public static class GeneralHelper
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Quitar el cero inicial del numero de telefono
        /// </summary>
        public static string TrimInitalZero(this string phoneNumber)
        {
            // Removes only one leading zero, and only when at least one character remains. For
            // example, "0991234567" becomes "991234567", while "0" and "00" become "" is avoided
            // for "0" (returned as is) and "00" becomes "0". Null and empty input are returned
            // unchanged.
            if (!string.IsNullOrEmpty(phoneNumber) && phoneNumber.Length >= 2 && phoneNumber[0] == '0')
                return phoneNumber.Substring(1);

            return phoneNumber;
        }

        /// <summary>
        /// Consultar el token actual, se acaba de obtener un uevo token y se envía al servidor
        /// </summary>
        public static async Task SendFcmTokenAsync(string countryCode)
        {
            // `TryResolve` leaves each variable null when the service is not registered. The
            // checks below rely on that rather than on an exception.
            Mvx.TryResolve(out IDeviceServices deviceService);
            Mvx.TryResolve(out ICrashServices crashlytics);
            Mvx.TryResolve(out IFcmServices fcmService);

            // Every failure in this method is logged through the crash service when it exists, and
            // is never rethrown. A missing crash service means the failure is silently dropped.
            try
            {
                if (deviceService == null || fcmService == null)
                    throw new Exception("IDeviceSercices or IFcmServices interfaces are null");

                // Every platform other than Droid maps to the Iphone name. The topic is built from
                // the enum member name, so a country code "EC" on Android gives the topic
                // "EC-Android".
                var deviceType = deviceService.CurrentPlatform() == DeviceTypeEnum.Droid
                    ? DeviceType.Android.ToString()
                    : DeviceType.Iphone.ToString();
                // The subscribe call returns the current FCM token, which is then paired with the
                // device's unique token for the server update.
                var fcmToken = await fcmService.SuscribeToTopics(new[]
                    {countryCode + "-" + deviceType});
                var uniqueToken = AuthenticationHelper.UniqueToken();

                if (string.IsNullOrEmpty(fcmToken))
                    throw new Exception("Firebase token is null");

                if (string.IsNullOrEmpty(uniqueToken))
                    throw new Exception("Phone token is null");

                // A result that carries errors is turned into a non-fatal log using only its first
                // error message.
                var result = ClientData.UpdateFirebaseToken(uniqueToken, fcmToken);

                if (result != null && result.HasErrors && crashlytics != null)
                    crashlytics.LogNoFatalException(new Exception(result.Errors?.FirstOrDefault()),
                        "Suscribiendo al firebase");

            }
            catch (Exception exception)
            {
                if (crashlytics != null)
                    crashlytics.LogNoFatalException(exception, "Suscribiendo al firebase");
            }
        }

        /// <summary>
        /// Returns either an empty string or a share text of the form "&lt;message or default
        /// text&gt; \n&lt;link&gt;". The link is cached in `Settings.LinkForShare`, so only the
        /// first successful call reaches the server. When referrals are disabled, it returns ""
        /// without any server call.
        /// </summary>
        internal static async Task<string> GetPaymentLinkAsync(BaseViewModel viewModel, string message = null)
        {
            var link = string.Empty;

            if (Settings.ReferredEnabled)
            {
                link = Settings.LinkForShare;

                if (string.IsNullOrEmpty(link))
                {
                    ServiceResult<string> result = null;

                    // The server call runs inside the view model's `ExecuteCommandAsync`. The
                    // result is captured through the closure. If the lambda never assigned it,
                    // `result` stays null and the method returns "".
                    await viewModel.ExecuteCommandAsync(() =>
                    {
                        result = ReferredData.SaveLink();
                    });

                    if (result == null)
                        return string.Empty;

                    // On error, the cache is reset to "". That way the next call asks the server
                    // again instead of reusing a failed value.
                    if (result.HasErrors)
                    {
                        ValidationHandler.Instance.ShowErrors(result.Errors);
                        Settings.LinkForShare = string.Empty;
                    }
                    else
                        Settings.LinkForShare = result.Result;

                    link = Settings.LinkForShare;
                }

                // The user's message replaces the default resource text, and the link always
                // follows on a new line.
                if (link.IsNotNullOrEmpty())
                    return message.IsNotNullOrEmpty()
                        ? $"{message} \n{link}"
                        : $"{Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CatCustomerV3Strings.JoinAppAndPay)} \n{link}";
            }

            return link;
        }
        /// <summary>
        /// Follows the same cache-then-fetch steps as `GetPaymentLinkAsync`, with three
        /// differences. It is not gated by `ReferredEnabled`. It caches in
        /// `Settings.LinkForPayment`. It fetches with `GetLinkPayment`.
        /// </summary>
        internal static async Task<string> GetSharedPaymentLinkAsync(BaseViewModel viewModel, string message = null)
        {
            var link = Settings.LinkForPayment;

            if (string.IsNullOrEmpty(link))
            {
                ServiceResult<string> result = null;

                await viewModel.ExecuteCommandAsync(() =>
                {
                    result = ReferredData.GetLinkPayment();
                });

                if (result == null)
                    return string.Empty;

                if (result.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(result.Errors);
                    Settings.LinkForPayment = string.Empty;
                }
                else
                    Settings.LinkForPayment = result.Result;

                link = Settings.LinkForPayment;
            }

            // An empty link after the fetch returns "" rather than the default text alone.
            if (link.IsNotNullOrEmpty())
                return message.IsNotNullOrEmpty()
                    ? $"{message} \n{link}"
                    : $"{Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CatCustomerV3Strings.PayMeWithZentaTo)} \n{link}";


            return link;
        }

        /// <summary>
        /// Runs the same steps as `GetPaymentLinkAsync`: the `ReferredEnabled` gate, the
        /// `LinkForShare` cache, `SaveLink` and the `JoinAppAndPay` default text. Both methods
        /// therefore return the same text for the same state.
        /// </summary>
        internal static async Task<string> GetReferrerLinkAsync(BaseViewModel viewModel, string message = null)
        {
            var link = string.Empty;

            if (Settings.ReferredEnabled)
            {
                link = Settings.LinkForShare;

                if (string.IsNullOrEmpty(link))
                {
                    ServiceResult<string> result = null;

                    await viewModel.ExecuteCommandAsync(() =>
                    {
                        result = ReferredData.SaveLink();
                    });

                    if (result == null)
                        return string.Empty;

                    if (result.HasErrors)
                    {
                        ValidationHandler.Instance.ShowErrors(result.Errors);
                        Settings.LinkForShare = string.Empty;
                    }
                    else
                        Settings.LinkForShare = result.Result;

                    link = Settings.LinkForShare;
                }

                if (link.IsNotNullOrEmpty())
                    return message.IsNotNullOrEmpty()
                        ? $"{message} \n{link}"
                        : $"{Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CatCustomerV3Strings.JoinAppAndPay)} \n{link}";
            }

            return link;

        }

        /// <summary>
        /// Actualizar el token de firebase y se suscribe al pais y plataforma
        /// </summary>
        public static async Task SubscribeAndUpdateFcmAsync(string countryCode)
        {
            // A missing device or FCM service makes this method return without logging, unlike
            // `SendFcmTokenAsync`.
            Mvx.TryResolve(out IDeviceServices deviceService);
            Mvx.TryResolve(out ICrashServices crashlytics);
            Mvx.TryResolve(out IFcmServices fcmService);

            if (deviceService == null || fcmService == null)
                return;

            var deviceType = deviceService.CurrentPlatform() == DeviceTypeEnum.Droid
                ? DeviceType.Android.ToString()
                : DeviceType.Iphone.ToString();

            // These two calls sit outside the try block, so an exception from subscribing or from
            // reading the unique token reaches the caller.
            var fcmToken = await fcmService.SuscribeToTopics(new[] { countryCode + "-" + deviceType });
            var uniqueToken = AuthenticationHelper.UniqueToken();

            try
            {
                // An empty token on either side ends the update quietly, with no log entry.
                if (string.IsNullOrEmpty(fcmToken) || string.IsNullOrEmpty(uniqueToken))
                    return;

                var result = ClientData.UpdateFirebaseToken(uniqueToken, fcmToken);

                if (result != null && result.HasErrors && crashlytics != null)
                    crashlytics.LogNoFatalException(new Exception(result.Errors?.FirstOrDefault()));

            }
            catch (Exception exception)
            {
                if (crashlytics != null)
                    crashlytics.LogNoFatalException(exception);
            }
        }

        /// <summary>
        /// Convertir el texto de base64 a texto normal
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            // Throws `FormatException` for text that is not valid Base64. The decoded bytes are
            // read as UTF-8.
            var bytesDecode = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(bytesDecode, 0, bytesDecode.Length);
        }

        /// <summary>
        /// Convertir el texto normal a texto de base64
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            // Round-trips with `Base64Decode`. For example, "hola" encodes to "aG9sYQ==" and
            // decodes back.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        /// <summary>
        /// Returns true only when the permission of type `T` ends up granted. The status calls use
        /// the type argument, and the `permission` instance is used only to pick the name shown in
        /// the denial message.
        /// </summary>
        public static async Task<bool> CheckPermissionAsync<T>(T permission) where T : BasePermission, new()
        {
            try
            {
                var Utilities = Mvx.Resolve<IUtilServices>();
                var UserDialogs = Mvx.Resolve<IUserDialogs>();

                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<T>();

                // The system prompt appears only when the permission is not already granted, so
                // users who granted it earlier see nothing.
                if (status != PermissionStatus.Granted)
                    status = await CrossPermissions.Current.RequestPermissionAsync<T>();


                if (status != PermissionStatus.Granted)
                {
                    var message = Utilities.GetStringResource(CustomerStrings.PermissionDeniedFor);

                    // Camera and contacts get their own names. Every other permission type is
                    // described as file read/write.
                    var permissionName = permission is CameraPermission
                        ? Utilities.GetStringResource(CommonStrings.Camera)
                        : permission is ContactsPermission
                            ? "Contactos"
                            : Utilities.GetStringResource(CommonStrings.WriteOrReadFiles);

                    message = string.Format(message, permissionName);
                    // `Confirm` is not awaited, so the method returns false while the dialog is
                    // still open. Choosing OK then opens the app's settings screen.
                    UserDialogs.Confirm(new ConfirmConfig
                    {
                        Title = Utilities.GetStringResource(CommonStrings.Information),
                        Message = message,
                        OkText = Utilities.GetStringResource(CommonStrings.Accept),
                        CancelText = Utilities.GetStringResource(CommonStrings.Cancel),
                        OnAction = (x) => {
                            if (x)
                                Mvx.Resolve<IDeviceServices>().OpenSettingsApp();
                        }
                    });
                    return false;
                }
            }
            catch
            {
                // Any exception, including a failed service resolve, is treated as a refusal.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recorrer un enumerable con un accion a cada item. 
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            // A null sequence or null action is a no-op rather than an error.
            if (action == null || enumerable == null)
                return;

            // Enumerates a `ToList` copy, so the action may add to or remove from the source
            // collection without breaking the loop.
            foreach (var item in enumerable.ToList())
                action(item);
        }

        /// <summary>
        /// Formatear el monto recibido del servidor a monto para mostrar en la app
        /// </summary>
        public static decimal FormatAmountDecimal(this string amount)
        {
            // Accepts server text with an optional prefix before the first space. For example,
            // "USD 1,50" keeps "1,50", which becomes "1.50" and is parsed as 1.50.
            if (string.IsNullOrEmpty(amount))
                amount = "0";

            if (amount.Contains(" "))
                amount = amount.Substring(amount.IndexOf(' ') + 1);

            // Covers input such as "USD " that is empty once the prefix is cut.
            amount = string.IsNullOrEmpty(amount) ? "0" : amount;

            // The invariant decimal separator is ".", so the first branch is the one taken, and
            // every comma becomes a dot. Text with both separators, such as "1.234,56", becomes
            // "1.234.56", which fails to parse.
            var amount2 = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator == "."
                ? amount.Replace(',', CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator[0])
                : amount.Replace('.', CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator[0]);

            var result = default(decimal);

            try
            {
                result = decimal.Parse(amount2, NumberFormatInfo.InvariantInfo);
            }
            catch (Exception exception)
            {
                // The failing amount is attached as a key only for this one log entry, then
                // cleared with null.
                Mvx.Resolve<ICrashServices>().SetKey("Monto", amount);
                Mvx.Resolve<ICrashServices>().LogNoFatalException(exception);
                Mvx.Resolve<ICrashServices>().SetKey("Monto", null);
            }

            // Returns 0 whenever parsing failed.
            return result;
        }

        /// <summary>
        /// Formatear el texto de color a Color
        /// </summary>
        internal static Color ParseStringColor(string textColor)
        {
            // Opaque white is the result for null, empty or unparsable color text, because any
            // exception from `FromHex` is swallowed.
            var result = Color.FromArgb(255, 255, 255);

            if (!string.IsNullOrEmpty(textColor))
            {
                try
                {
                    result = ColorManager.FromHex(textColor);
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Construir un texto personalizado dada una region para la activación de tarjetas o recargas
        /// </summary>
        /// <param name="utils">Interfaz de servicios para el idioma de los textos</param>
        public static string TextoForActivationCardCharge(IUtilServices utils)
        {
            // Builds an HTML paragraph with the bank name in upper case and bold.
            // `Settings.IsoCode` and `Settings.CardCharge` are passed as the first two format
            // arguments of the charge text.
            return $"<p>" +
                   $"{utils.GetStringResource(CustomerStrings.ActivationCardPurchase)}<br/>" +
                   $"{utils.GetStringResource(CommonStrings.Your)} <b>{utils.GetStringResource(CommonStrings.Bank).ToUpper()}</b> {string.Format(utils.GetStringResource(CustomerStrings.ChargeAmountFourDigits), Settings.IsoCode, Settings.CardCharge)} <small>{utils.GetStringResource(CustomerStrings.FourDigitChannels)}</small>" +
                   $"</p>";
        }

        /// <summary>
        /// Funcion para validar un numero de telefono y extraer el placeholder
        /// </summary>
        /// <param name="phoneNumber">Numero de telefono a validar</param>
        public static PhoneRegionModel ValidateAndGetRegionCode(string phoneNumber)
        {
            // The default result keeps the raw input and no prefix. It is returned whenever
            // validation fails.
            var result = new PhoneRegionModel {PhoneNumber = phoneNumber};

            // Turns the international "00" dialing form into "+". For example, "0050761234567"
            // becomes "+50761234567". A null input throws here, before the try block.
            if (phoneNumber.StartsWith("00"))
                phoneNumber = phoneNumber.Remove(0, 2).Insert(0, "+");

            try
            {
                var phoneNumberUtil = PhoneNumberUtil.GetInstance();

                // With an empty default region, the library can only parse numbers that start with
                // "+". Other input throws and is caught below.
                PhoneNumbers.PhoneNumber number = phoneNumberUtil.Parse(phoneNumber, "");
                var valid = phoneNumberUtil.IsValidNumber(number);

                // The number is rebuilt as "+<country code><national number>" and compared with
                // the input by length. Input with spaces, dashes or other extra characters
                // therefore falls back to the raw result.
                var fullNumber = "+" + number.CountryCode.ToString() + number.NationalNumber.ToString();
                if (fullNumber.Length != phoneNumber.Length)
                    return result;

                // On success, the prefix and phone number are split. For example, "+50761234567"
                // gives prefix 507 and "61234567".
                if (valid)
                    return new PhoneRegionModel {Prefix = number.CountryCode, PhoneNumber = number.NationalNumber.ToString()};
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error al validar y obtener el codigo de la region : " + e);
            }

            return result;
        }

        /// <summary>
        /// Función para construir el texto del tipo de cambio de una transferencia.
        /// </summary>
        /// <param name="utils">Objeto con los servicios del sistema.</param>
        /// <param name="receive">Monto a recibir el destiatario.</param>
        /// <param name="send">Monto a enviar.</param>
        /// <param name="origin">Texto de origen para el tipo de cambio.</param>
        /// <param name="tax">Monto del tipo de cambio</param>
        /// <param name="taxIsoCode">IsoCode de la moneda del destinatario</param>
        public static string TextForAmountTransfer(IUtilServices utils, string receive, string send, string origin, string tax, string taxIsoCode)
        {
            // Uses the parent of the UI culture, so "es-EC" gives "es". The invariant culture's
            // parent prints as "", which also falls back to "es".
            var lang = CultureInfo.CurrentUICulture.Parent.ToString();
            lang = string.IsNullOrEmpty(lang) ? "es" : lang;

            tax = tax.Replace(",", ".");
            try
            {
                // Trims the rate to four decimals. "7,123456" becomes "7.123456", then "7" +
                // ".1234". When there is no dot, or fewer than four decimals, `Substring` throws
                // and the rate is kept as it was after the comma swap.
                tax = tax.Substring(0, tax.IndexOf('.')) + tax.Substring(tax.IndexOf('.'), 5);
            }
            catch { }

            //&emsp; 	espacio en blanco dos veces mas grande que el anterior - 6 espacios
            //&ensp; 	Un espacio en blanco del tamaño de una letra (n) - 2 espacios
            //&nbsp; 	espacio en blanco el mismo que ponemos normalmente - 1 espacio
            //&thinsp; 	Espacio mas pequeño que el que ponemos normalmente - x espacios

            var spaces = lang == "es" ? "&emsp; &nbsp; " : "&emsp; &nbsp; &nbsp; &nbsp; ";

            // Builds three HTML lines. The padding after the "send" label is shorter for Spanish,
            // presumably to line up with the label above.
            return
                $"<big>" +
                $"{utils.GetStringResource(CatCustomerV3Strings.Receives)}: &emsp; " + receive +
                $"<br/>{utils.GetStringResource(CatCustomerV3Strings.SendIn)}: " + spaces + send +
                $"<br/>{origin} = " + tax + $" {taxIsoCode}" +
                "</big>";
        }

        /// <summary>
        /// Devuelve la parte entera y decimal del monto
        /// </summary>
        public static Tuple<string, string> IntegerAndDecimalPart(string amount)
        {
            // Null or empty input is treated as "0.00", which gives ("0", ".00").
            if (string.IsNullOrEmpty(amount))
                amount = "0.00";

            if (amount.Contains(" "))
                amount = amount.Substring(amount.IndexOf(' ') + 1);

            // Covers input that is empty once the text up to the first space is cut.
            amount = string.IsNullOrEmpty(amount) ? "0.00" : amount;

            amount = amount.Replace(',', '.');

            if (amount.IndexOf('.') < 0)
                amount += ".00";

            // Splits at the first '.', and the decimal part keeps the dot. Example: "USD 12,50"
            // gives ("12", ".50"). An amount with no separator, such as "12", gets ".00" appended
            // first.
            return new Tuple<string, string>(amount.Substring(0, amount.IndexOf('.')), amount.Substring(amount.IndexOf('.')));
        }

        /// <summary>
        /// Devuelve el numero de versión como un entero
        /// </summary>
        public static int VersionToInt(string version) => int.TryParse(new string(version.Where(char.IsDigit).ToArray()), out var num) ? num : 0;

        /// <summary>
        /// Navegar a la primera pantalla según el estado del usuario
        /// </summary>
        public static async Task FirstNavigation()
        {
            // Chooses the first screen from `Settings`. On first launch it goes to the splash
            // screen and nothing else is started. With no phone number it goes to verification.
            // Otherwise it goes to the main screen when authenticated, and to login when not.
            var navigationService = Mvx.Resolve<IMvxNavigationService>();
            var nextView = typeof(SplashViewModel);

            try
            {
                if (Settings.FirstTimeLaunch)
                {
                    await navigationService.Navigate<SplashViewModel>();
                    return;
                }

                if (string.IsNullOrEmpty(Settings.PhoneNumber))
                    nextView = typeof(VerifyCustomerViewModel);
                else
                {
                    if (Settings.IsAuthenticated())
                    {
                        // The prefix is the part of the full phone number before the short number.
                        // For example, "+593991234567" with "991234567" gives "+593". If the short
                        // number is not found, `Substring` throws and the catch sends the user to
                        // login.
                        var prefixPhone = Settings.PhoneNumber.Substring(0, Settings.PhoneNumber.IndexOf(Settings.PhoneNumberShort));
                        FirebaseDatabaseServices.Instance.StartObserver(prefixPhone);
                        // Authenticated users land on the account screen on iOS and on the main
                        // menu elsewhere.
                        nextView = Mvx.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS
                            ? typeof(ViewModel.Account.AccountViewModel) : typeof(MainMenuViewModel);
                    }
                    else
                        nextView = typeof(LoginViewModel);
                }

                //Si el usuario está logueado se observan las categorias y específicos de zentato
                if (nextView != typeof(LoginViewModel))
                    FirebaseDatabaseServices.Instance.StartCatalogObserver();

                // The catalog observer starts for the verification and main screens, but not for
                // login.
                await navigationService.Navigate(nextView);
            }
            catch (Exception)
            {
                // Any failure while choosing or navigating falls back to the login screen.
                await navigationService.Navigate<LoginViewModel>();
            }
        }

        /// <summary>
        /// Generar el voucher con los datos recibidos
        /// </summary>
        public static async Task ViewVoucher(this ServiceResult<TransactionVoucherResultVm> data, IMvxNavigationService navigationService, int statusId, bool reversed)
        {
            // The voucher screen is picked by region id. Regions 5, 9 and 3 first rewrite the
            // amount strings of `data.Result` in place, so the same result object should not be
            // shown twice, or the prefixes stack up.
            switch (data.Result.CatRegionId)
            {
                // This region passes the result unchanged and never sets `Annul`.
                case 2:
                    {
                        //Para nicaragua
                        await navigationService.Navigate<VoucherNiViewModel, VoucherResultModel>(new VoucherResultModel(data.Result));
                        break;
                    }
                case 5:
                    {
                        //Para panama
                        var annul = statusId == 2 && reversed;
                        // The prefix joins currency code and symbol. For example, "USD" and "$"
                        // turn "10.00" into "USD$ 10.00".
                        var moneda = data.Result.Currency + data.Result.Symbol;

                        data.Result.Base12 = moneda + " " + data.Result.Base12;
                        data.Result.Base0 = moneda + " " + data.Result.Base0;
                        data.Result.Iva = moneda + " " + data.Result.Iva;
                        data.Result.Subtotal = moneda + " " + data.Result.Subtotal;
                        data.Result.Service = moneda + " " + data.Result.Service;
                        data.Result.Total = moneda + " " + data.Result.Total;
                        // A zero tip, written exactly "0.00", is left without the prefix.
                        if (data.Result.Tip != "0.00")
                            data.Result.Tip = moneda + " " + data.Result.Tip;

                        // Deferred payment fields are touched only when a deferral description
                        // exists.
                        if (data.Result.DeferredDescription != null)
                        {
                            data.Result.DeferredDescription = data.Result.DeferredDescription.ToUpper();
                            data.Result.TotalWithInterest = moneda + " " + data.Result.TotalWithInterest;
                        }

                        await navigationService.Navigate<VoucherPaViewModel, VoucherResultModel>(new VoucherResultModel(data.Result) { Annul = annul });
                        break;
                    }
                case 9:
                    {
                        //Para honduras
                        var annul = statusId == 2 && reversed;

                        // This region prefixes the symbol alone, with no space, and also prefixes
                        // a zero tip. For example, "10.00" becomes "L10.00" when the symbol is
                        // "L".
                        data.Result.Base12 = data.Result.Symbol + data.Result.Base12;
                        data.Result.Base0 = data.Result.Symbol + data.Result.Base0;
                        data.Result.Iva = data.Result.Symbol + data.Result.Iva;
                        data.Result.Subtotal = data.Result.Symbol + data.Result.Subtotal;
                        data.Result.Tip = data.Result.Symbol + data.Result.Tip;
                        data.Result.Total = data.Result.Symbol + data.Result.Total;

                        await navigationService.Navigate<VoucherHnViewModel, VoucherResultModel>(new VoucherResultModel(data.Result) { Annul = annul });
                        break;
                    }
                case 3:
                    {
                        //Para salvador
                        var moneda = data.Result.Currency + data.Result.Symbol;
                        var annul = statusId == 2 && reversed;

                        data.Result.Subtotal = moneda + " " + data.Result.Subtotal;

                        if (data.Result.Tip != "0.00")
                            data.Result.Tip = moneda + " " + data.Result.Tip;

                        // An annulled voucher shows the total as negative. For example, "USD$
                        // -10.00".
                        data.Result.Total = annul ? moneda + " -" + data.Result.Total : moneda + " " + data.Result.Total;

                        if (data.Result.DeferredDescription != null)
                        {
                            data.Result.DeferredDescription = data.Result.DeferredDescription.ToUpper();
                            data.Result.TotalWithInterest = moneda + " " + data.Result.TotalWithInterest;
                        }

                        await navigationService.Navigate<VoucherSaViewModel, VoucherResultModel>(new VoucherResultModel(data.Result) { Annul = annul });
                        break;
                    }
                // Every region id not listed above uses this voucher screen, with the result
                // unchanged.
                default:
                    {
                        //Para Ecuador o si es nueva la región
                        await navigationService.Navigate<VoucherEcViewModel, VoucherResultModel>(new VoucherResultModel(data.Result));
                        break;
                    }
            }
        }

        /// <summary>
        /// Función para obtener los datos del cliente al consultar al servidor con su id.
        /// </summary>
        /// <param name="result">Objeto que contiene las propiedades del código QR escaneado.</param>
        internal static PersonSearchModel GetClientFromId(SharedLinkVm result)
        {
            // Any exception in the lookup or the mapping ends in the invalid-QR alert and a null
            // result.
            try
            {
                // Server errors are shown to the user and give null without the QR alert.
                var person = WalletData.SearchPersonFromId(result.CId.ToString());

                if (person == null)
                    return null;

                if (person.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(person.Errors, person.Severiry);
                    return null;
                }

                var list = new List<CurrencyDb>();

                // When the QR names a currency, only the matching ISO code becomes the default.
                // When it does not, the server's own default flags are kept.
                if (person.Result.Currencies != null && person.Result.Currencies.Any())
                    foreach (var item in person.Result.Currencies)
                        list.Add(new CurrencyDb
                        {
                            Default = result.Currency.IsNullOrEmpty() ? item.Default : result.Currency == item.IsoCodeA,
                            Id = item.Id,
                            Min = item.Min,
                            Name = item.IsoCodeA,
                            Symbol = item.Symbol
                        });

                //En caso de que no exista una moneda por default, podria ser por no concordar la moneda del QR
                //con las monedas test en duro
                if (!list.Any(x => x.Default))
                    throw new ArgumentException("QR");

                // The QR amount is in hundredths. For example, 1250 becomes 12.5 before
                // formatting. A zero or negative amount leaves `Amount` null.
                var amount = result.Amount > 0 ? (result.Amount / 100M).ToString().FormatForDecimal() : null;
                return new PersonSearchModel(true)
                {
                    IdMember = person.Result.CustomerId,
                    Name = person.Result.Name,
                    LastNames = person.Result.LastName,
                    PhoneNumber = person.Result.PhoneNumber,
                    Image = person.Result.Image,
                    RegionId = person.Result.CountryId,
                    Currencies = list,
                    Amount = amount,
                    Reference = result.Ref,
                    StoreId = person.Result.StoreId,
                    LinkId = result.LinkId,
                    CardsStores = person.Result.Cards.Select(x => new DeferredToSelect
                    {
                        CardId = x.CardId,
                        Deferred = x.Deferred,
                    }).ToList()
                };
            }
            catch
            {
                Mvx.IoCProvider.Resolve<IUserDialogs>().Alert(
                    Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CatCustomerV3Strings.InvalidQrData));
            }

            return null;
        }

        /// <summary>
        /// Función para obtener los datos de la tienda al hacer un guardado de tienda favorita.
        /// </summary>
        /// <param name="storeResult">Objeto que contiene los datos de guardado de la tienda favorita.</param>
        internal static StoreScannedModel GetAutoPayFromId(SharedLinkVm storeResult)
        {
            // Unlike `GetClientFromId`, this lookup has no try block, so exceptions reach the
            // caller. Server errors are shown and give null.
            var response = StoreData.AutoPayData(storeResult.Id);

            if (response.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(response.Errors, response.Severiry);
                return null;
            }

            var scannedModel = new StoreScannedModel
            {
                Name = response.Result.Name,
                Image = response.Result.Image,
                CatImage = response.Result.CategoryImage,
                Currencies = response.Result.Currencies.Select(x => x.ToCurrencyDb()).ToList(),
                Id = storeResult.Id,
                Currency = storeResult.Currency,
                Amount = (storeResult.Amount / 100M).ToString().ToDecimal(),
                Tax = (storeResult.Tax / 100M).ToString().ToDecimal(),
                S = storeResult.S > 0,
                TipEnabled = response.Result.Tip,
                ManualTax = response.Result.ManualTax,
                ShowWebView = response.Result.ShowWebView,
                ServiceUrl = response.Result.ServiceUrl,
                StoreGuid = response.Result.StoreGuid,
                QrVersion = storeResult.QrV,
                LinkId = storeResult.LinkId,
                Reference = storeResult.Ref
            };

            scannedModel.CardsStores = response.Result.Cards.Select(x => new DeferredToSelect
            {
                CardId = x.CardId,
                Deferred = x.Deferred,
            }).ToList();

            // A fixed amount in a currency the store accepts narrows the list to that one
            // currency. For example, "USD" with 5.00 keeps only USD. A zero amount, or an unknown
            // currency, keeps every store currency.
            if (scannedModel.Amount > 0 && scannedModel.Currencies.Any(x => x.Name == scannedModel.Currency))
                scannedModel.Currencies = scannedModel.Currencies.Where(x => x.Name == scannedModel.Currency).ToList();
                
            return scannedModel;
        }

        /// <summary>
        /// Completar el URL con una / al final si es que no existe
        /// </summary>
        public static string CompleteUrl(this string url) => !url.EndsWith("/") ? $"{url}/" : url;

        /// <summary>
        /// Sanitizar el monto para poder operar con el
        /// </summary>
        public static string Sanitize(this string amount, string currrency)
        {
            // Removes every occurrence of the currency text. For example, "$12.50" with "$" gives
            // "12.50". Null or empty amounts give "0".
            if (string.IsNullOrEmpty(amount))
                return "0";

            return amount.Replace(currrency, string.Empty);
        }

        /// <summary>
        /// Mostrar el URL actual del servicio
        /// </summary>
        public static async Task EnvironmmentUrl()
        {
            Mvx.TryResolve(out IUtilServices utils);
            await Mvx.IoCProvider.Resolve<IUserDialogs>().AlertAsync(
                App.DevMode
                    ? $"DESARROLLO - {CoreConstants.BaseMainUrl.Replace("https://", "").Split('.')[0]}"
                    : $"PRODUCCION{(CoreConstants.SecureProduction ? "SEGURO" : string.Empty)} - {CoreConstants.BaseMainUrl.Replace("https://", "").Split('.')[0]}", null, utils.GetStringResource(CommonStrings.Accept));
        }

        /// <summary>
        /// Validar si la tarjeta está expirada
        /// </summary>
        public static bool IsCardExpired(string date)
        {
            // Expects the "MM/yyyy" form. Empty text, a different number of slash parts, or values
            // that do not form a valid date all count as not expired.
            var expired = false;
            //Si no está vacía
            if (!date.IsNullOrEmpty())
            {
                var result = date.Split('/');
                //Si el formato es valido
                if (result.Count() == 2)
                {
                    try
                    {
                        // The year is used exactly as written, so "03/24" builds year 24 and
                        // counts as expired.
                        var d = new DateTime(int.Parse(result[1]), int.Parse(result[0]), 1, 0, 0, 0);
                        var now = DateTime.Now;

                        // A card counts as expired only when its month start is in the past and
                        // its month differs from the current month. So a card is still valid
                        // during its own expiry month, for example "03/2024" in March 2024. A
                        // month from the same calendar month of a previous year is flagged,
                        // because the Year is compared too.
                        if (DateTime.Compare(d, now) < 0 && (d.Month != now.Month || d.Year != now.Year))
                            expired = true;
                        else
                            expired = false;
                    }
                    catch (Exception) { expired = false; }
                }
            }
            return expired;
        }

        /// <summary>
        /// Mostrar la ventana de calificación de la app
        /// </summary>
        public static void CheckAppReview()
        {
            var launches = Settings.Launched;
            // `DaysPrompt` holds UTC ticks as text. "0" means no prompt time is stored yet, so the
            // span measured below is zero.
            var daysPrompt = Settings.DaysPrompt == "0" ? DateTime.Now.ToUniversalTime().Ticks : Convert.ToInt64(Settings.DaysPrompt);
            var unixTime = daysPrompt;
            var span = TimeSpan.FromTicks((DateTime.Now.ToUniversalTime().Ticks - unixTime));
            // A zero span still counts as one day because of the +1. The review is requested once
            // either the launch count or the day count reaches its threshold from `CoreConstants`.
            if (launches >= CoreConstants.LaunchesUntilReview || (span.Days + 1) >= CoreConstants.DaysUntilReview)
            {
                Mvx.Resolve<IDeviceServices>().ReviewApp();

                // Update timestamp and reset launch count
                Settings.DaysPrompt = DateTime.Now.ToUniversalTime().Ticks.ToString();
                Settings.Launched = 0;
            }
        }

        /// <summary>
        /// Obtener el parámetro de la URL
        /// </summary>
        public static string GetUrlPart(string query, string contain)
        {
            // Drops everything up to and including the first "?". Without a "?", `IndexOf` gives
            // -1, and the whole string is kept.
            query = query.Remove(0, query.IndexOf("?", StringComparison.Ordinal) + 1);
            var pars = query.Split('&');

            // Returns the first parameter that contains `contain` anywhere, with every occurrence
            // of it removed. For example, "a?id=5&ref=7" with "ref=" gives "7". A search for "id="
            // would also match "cid=5".
            foreach (var param in pars)
            {
                if (param.Contains(contain))
                    return param.Replace(contain, "");
            }
            // Null signals that no parameter matched.
            return null;

        }

        #endregion PUBLIC METHODS
    }
}
