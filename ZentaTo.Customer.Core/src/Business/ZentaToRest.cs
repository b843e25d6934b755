/*
 * Sends the app's HTTP calls to two configured back ends and turns their replies into strings or
 * exceptions. API calls go through one lazily built shared client whose default headers carry
 * device, version, position, language and bearer values. _headers mirrors those values so
 * UpdateCoordinates, UpdateAuthToken and PostToService can skip unchanged values and replace
 * changed ones under the lock on block. Token calls use either a second shared client, whose
 * headers are rewritten for each call, or a short-lived client per call. Every non-success status
 * goes through HandleBadRequest, which always throws, and the request methods map transport
 * failures to localized exception messages.
 */
using MvvmCross;
using Newtonsoft.Json;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Services;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Resources;
using Common = ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.Business
{
    /// <summary>
    /// Holds only static members; derived classes reach the protected request methods through
    /// inheritance.
    /// </summary>
    public abstract class ZentaToRest
    {
        /// <summary>
        /// Header names set on outgoing requests. The value stored under CLIENTLANG is sent as
        /// Accept-Language, never as a header of that name.
        /// </summary>
        private const string CLIENTTOKEN = "X-Client-Token";
        private const string CLIENTVERSION = "X-Client-Version";
        private const string CLIENTMODEL = "X-Client-Model";
        private const string CLIENTDEVICE = "X-Client-Device";
        private const string CLIENTOS = "X-Client-Os";
        private const string AUTHORIZATION = "Authorization";
        private const string CLIENTPOSITION = "X-Client-Position";
        private const string CLIENTLANG = "Lang";

        /// <summary>
        /// Timeout in seconds for every client built here. A request that runs past it surfaces as
        /// an OperationCanceledException and lands in the cancellation catch blocks.
        /// </summary>
        private static readonly int _timeout = 30;
        /// <summary>
        /// Resolved from the MvvmCross container when the type is first initialized, so
        /// IUtilServices must be registered before any member of this class is used.
        /// </summary>
        private static IUtilServices utilServices = Mvx.IoCProvider.Resolve<IUtilServices>();
        /// <summary>
        /// Guards creation of the API client, reads and writes of _headers, and changes to the
        /// default headers of both shared clients, including the moment a send is started.
        /// </summary>
        private static readonly object block = new object();
        /// <summary>
        /// Used only for the one-time creation of the token client.
        /// </summary>
        private static readonly object blockAuth = new object();
        private static HttpClient _instance;
        private static HttpClient _instanceAuth;
        /// <summary>
        /// Null until HttpClientInstance first runs. After that it holds the last value written to
        /// each default header of the API client, so callers can compare before touching the
        /// headers.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, string> _headers;

        /// <summary>
        /// Pushes the current Settings position into the API client's X-Client-Position header. A
        /// latitude rendered as 10.5 and a longitude as -2.25 give "10.5;-2.25".
        /// </summary>
        public static void UpdateCoordinates()
        {
            // Before the API client exists there is nothing to update; the client reads Settings
            // itself when it is built.
            if (_headers == null)
                return;
            var coordinates = $"{Settings.MobileLatitude};{Settings.MobileLongitude}";
            lock (block)
            {
                // Unchanged coordinates skip the header work entirely.
                if (_headers.ContainsKey(CLIENTPOSITION))
                {
                    if (!_headers[CLIENTPOSITION].Equals(coordinates))
                    {
                        _headers[CLIENTPOSITION] = coordinates;
                        // HttpHeaders.Add appends to an existing header instead of replacing it,
                        // so the old value is removed first; otherwise the header would carry both
                        // positions.
                        if (HttpClientInstance.DefaultRequestHeaders.Contains(CLIENTPOSITION))
                        {
                            HttpClientInstance.DefaultRequestHeaders.Remove(CLIENTPOSITION);
                        }
                        HttpClientInstance.DefaultRequestHeaders.Add(CLIENTPOSITION, coordinates);
                    }
                }
                else
                {
                    _headers.AddOrUpdate(CLIENTPOSITION, coordinates, (key, oldValue) => coordinates);
                    if (HttpClientInstance.DefaultRequestHeaders.Contains(CLIENTPOSITION))
                    {
                        HttpClientInstance.DefaultRequestHeaders.Remove(CLIENTPOSITION);
                    }
                    HttpClientInstance.DefaultRequestHeaders.Add(CLIENTPOSITION, coordinates);
                }
            }
        }

        /// <summary>
        /// Stores "Bearer " plus the token as the API client's Authorization default, so it is sent
        /// with every later API call; a token "abc" becomes "Bearer abc". Like UpdateCoordinates,
        /// it does nothing before the API client has been built.
        /// </summary>
        public static void UpdateAuthToken(string token)
        {
            if (_headers == null)
                return;
            var authToken = $"Bearer {token}";
            lock (block)
            {
                if (_headers.ContainsKey(AUTHORIZATION))
                {
                    if (!_headers[AUTHORIZATION].Equals(authToken))
                    {
                        _headers.AddOrUpdate(AUTHORIZATION, authToken, (key, oldValue) => authToken);
                        // Remove comes before Add for the same reason as in UpdateCoordinates. Add
                        // also validates the value, unlike the TryAddWithoutValidation used in
                        // PostToService.
                        if (HttpClientInstance.DefaultRequestHeaders.Contains(AUTHORIZATION))
                        {
                            HttpClientInstance.DefaultRequestHeaders.Remove(AUTHORIZATION);
                        }
                        HttpClientInstance.DefaultRequestHeaders.Add(AUTHORIZATION, authToken);
                    }
                }
                else
                {
                    _headers.AddOrUpdate(AUTHORIZATION, authToken, (key, oldValue) => authToken);
                    if (HttpClientInstance.DefaultRequestHeaders.Contains(AUTHORIZATION))
                    {
                        HttpClientInstance.DefaultRequestHeaders.Remove(AUTHORIZATION);
                    }
                    HttpClientInstance.DefaultRequestHeaders.Add(AUTHORIZATION, authToken);
                }

            }
        }

        /// <summary>
        /// The token-endpoint client is created once with double-checked locking. The outer null
        /// test avoids the lock after creation, and the inner test stops a second thread from
        /// building another client. Its base address and timeout are read from Settings.AuthUrl and
        /// _timeout at creation only, so later Settings changes are not picked up.
        /// </summary>
        private static HttpClient HttpClientAuth
        {
            get
            {
                if (_instanceAuth == null)
                {
                    lock (blockAuth)
                    {
                        if (_instanceAuth == null)
                        {
                            _instanceAuth = new HttpClient
                            {
                                BaseAddress = new Uri(GeneralHelper.CompleteUrl(Settings.AuthUrl)),
                                Timeout = TimeSpan.FromSeconds(_timeout)
                            };
                            _instanceAuth.DefaultRequestHeaders.Accept.Clear();
                            _instanceAuth.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
                        }
                    }
                }
                return _instanceAuth;
            }
        }

        /// <summary>
        /// The API client is created once under block with the same double-checked pattern. Its
        /// default headers are filled from the device and version services and from Settings, and
        /// each value is also recorded in _headers so later updates can detect a change.
        /// </summary>
        private static HttpClient HttpClientInstance
        {
            get
            {

                if (_instance == null)
                {
                    lock (block)
                    {
                        if (_instance == null)
                        {
                            var deviceInfo = Mvx.IoCProvider.Resolve<IDeviceServices>();
                            // On iOS the device service supplies the client instance; every other
                            // platform gets a plain HttpClient.
                            _instance = deviceInfo.CurrentPlatform() != DeviceTypeEnum.iOS
                                ? new HttpClient()
                                : deviceInfo.HttpClientInstance();
                            _instance.BaseAddress = new Uri(GeneralHelper.CompleteUrl(Settings.ApiUrl));
                            _instance.Timeout = TimeSpan.FromSeconds(_timeout);
                            _instance.DefaultRequestHeaders.Accept.Clear();
                            _instance.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                            // _headers is assigned only here, after _instance, so a non-null
                            // _headers means the client exists. On a fresh dictionary the update
                            // lambdas never run; only the add values matter.
                            _headers = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
                            _headers.AddOrUpdate(CLIENTTOKEN, AuthenticationHelper.UniqueToken(), (key, oldValue) => AuthenticationHelper.UniqueToken());
                            _headers.AddOrUpdate(CLIENTVERSION, $"{utilServices.GetVersion()} ({utilServices.GetVersionCode()})", (key, oldValue) => $"{utilServices.GetVersion()} ({utilServices.GetVersionCode()})");
                            _headers.AddOrUpdate(CLIENTMODEL, deviceInfo.DeviceModel(), (key, oldValue) => deviceInfo.DeviceModel());
                            _headers.AddOrUpdate(CLIENTDEVICE, ((int)deviceInfo.CurrentPlatform()).ToString(), (key, oldValue) => ((int)deviceInfo.CurrentPlatform()).ToString());
                            _headers.AddOrUpdate(CLIENTOS, deviceInfo.DeviceOs(), (key, oldValue) => deviceInfo.DeviceOs());
                            _headers.AddOrUpdate(CLIENTPOSITION, $"{Settings.MobileLatitude};{Settings.MobileLongitude}", (key, oldValue) => $"{Settings.MobileLatitude};{Settings.MobileLongitude}");
                            // The parent of a specific culture is its neutral language, so "es-MX"
                            // gives "es". A neutral culture's parent is the invariant culture,
                            // whose name is empty, so "es" is used in that case too.
                            string lang = CultureInfo.CurrentUICulture.Parent.ToString();
                            lang = string.IsNullOrEmpty(lang) ? "es" : lang;
                            _headers.AddOrUpdate(CLIENTLANG, lang, (key, oldValue) => lang);
                            _instance.DefaultRequestHeaders.Clear();
                            _instance.DefaultRequestHeaders.Add(CLIENTTOKEN, _headers[CLIENTTOKEN]);
                            _instance.DefaultRequestHeaders.Add(CLIENTVERSION, _headers[CLIENTVERSION]);
                            _instance.DefaultRequestHeaders.Add(CLIENTDEVICE, _headers[CLIENTDEVICE]);
                            _instance.DefaultRequestHeaders.Add(CLIENTMODEL, _headers[CLIENTMODEL]);
                            _instance.DefaultRequestHeaders.Add(CLIENTOS, _headers[CLIENTOS]);
                            _instance.DefaultRequestHeaders.Add(CLIENTPOSITION, _headers[CLIENTPOSITION]);
                            // The language travels as Accept-Language; the Lang key stays only in
                            // _headers.
                            _instance.DefaultRequestHeaders.AcceptLanguage.Add(
                                new StringWithQualityHeaderValue(_headers[CLIENTLANG])
                            );
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Sends one request on the shared API client and blocks until the body is read, then
        /// returns that body as a string. A non-empty authorizationToken replaces the stored bearer
        /// header when it differs. That header then stays on the client for later calls that pass
        /// no token.
        /// </summary>
        protected static string PostToService(string requestUrl, HttpMethod method, string authorizationToken =null, string jsonData = null)
        {
            var responseString = string.Empty;
            try
            {
                HttpRequestMessage request;

                // GET or DELETE without JSON gets no body. Any other method, or a GET or DELETE
                // given JSON, gets a UTF-8 JSON body. A POST with null jsonData makes
                // StringContent throw, which ends in the generic ErrorOcurred exception below.
                if ((method == HttpMethod.Get || method == HttpMethod.Delete) && jsonData == null )
                {
                    request = new HttpRequestMessage(method, requestUrl);
                }
                else
                {
                    request = new HttpRequestMessage(method, requestUrl)
                    {
                        Content = new StringContent(jsonData, Encoding.UTF8, "application/json")
                    };
                }

                // Reading the property first builds the client if needed, so _headers is non-null
                // inside the lock.
                var httpClient = HttpClientInstance;
                lock (block)
                {
                    if (!string.IsNullOrEmpty(authorizationToken))
                    {
                        var authToken = $"Bearer {authorizationToken}";
                        // Same compare-and-replace as UpdateAuthToken, except that the value is
                        // added without validation.
                        if (!_headers.ContainsKey(AUTHORIZATION) || (_headers.ContainsKey(AUTHORIZATION) && !_headers[AUTHORIZATION].Equals(authToken)))
                        {
                            _headers.AddOrUpdate(AUTHORIZATION, authToken, (key, oldValue) => authToken);
                            if (httpClient.DefaultRequestHeaders.Contains(AUTHORIZATION))
                            {
                                httpClient.DefaultRequestHeaders.Remove(AUTHORIZATION);
                            }
                            httpClient.DefaultRequestHeaders.TryAddWithoutValidation(AUTHORIZATION, authToken);
                        }
                    }
                }
                Mvx.IoCProvider.Resolve<ICrashServices>().CustomLogging("Última url llamada: " + requestUrl);
                Task<HttpResponseMessage> sendTask;
                // The default headers are copied into the request when the send starts, so the
                // start is taken under the same lock as the header updates.
                lock (block)
                {
                    sendTask = httpClient.SendAsync(request);
                }
                // GetAwaiter().GetResult() rethrows the original exception rather than an
                // AggregateException, so the typed catch clauses below can match it.
                var response = sendTask.GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    responseString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
                else
                {
                    // HandleBadRequest always throws, so a failing status never reaches the return
                    // with an empty string.
                    HandleBadRequest(response);
                }
            }
            catch (OperationCanceledException ex)
            {
                // HttpClient timeouts arrive here as cancellations. The caller receives a plain
                // Exception with the default localized message, and the original exception is only
                // logged.
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, "OperationCanceledException-Service");
                throw new Exception(utilServices.GetStringResource(Strings.DefaultMessage));
            }
            catch (HttpRequestException ex)
            {
                // Transport failures, such as an unreachable host, get the same default message.
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, "HttpRequestException-Service");
                throw new Exception(utilServices.GetStringResource(Strings.DefaultMessage));
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, "Exception-Service");
                // An unexpected exception is logged twice, once tagged and once untagged.
                // Server-status exceptions are logged only with the tag.
                if(!(ex is ServiceException) && !(ex is UnAuthorizedException))
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);

                // ServiceException and UnAuthorizedException carry the message chosen by
                // HandleBadRequest, so they are rethrown unchanged. Anything else becomes a
                // generic ErrorOcurred exception.
                if (ex is ServiceException || ex is UnAuthorizedException)
                    throw;
                
                throw new Exception(utilServices.GetStringResource(Common.Strings.ErrorOcurred));
            }

            return responseString;
        }

        /// <summary>
        /// Posts a form to the "token" endpoint of the shared token client and returns the raw
        /// response body. With refresh set, username and password go out as client_id and
        /// refresh_token; refresh=true with ("c1", "r1") posts client_id=c1 and refresh_token=r1.
        /// </summary>
        protected static string AuthorizeUser(string username, string password, int type, string grantType, string customerToken,string coordinates, string firebaseToken = null, bool refresh = false)
        {
            var clientField = refresh ? "client_id" : "username";
            var passwordField = refresh ? "refresh_token" : "password";

            var responseString = string.Empty;
            try
            {
                // This local shadows the static utilServices only inside the try block; the catch
                // blocks use the static field.
                var utilServices = Mvx.IoCProvider.Resolve<IUtilServices>();
                var deviceInfo = Mvx.IoCProvider.Resolve<IDeviceServices>();
                var clientVersion = $"{utilServices.GetVersion()} ({utilServices.GetVersionCode()})";
                var device = (int)deviceInfo.CurrentPlatform();
                var clientModel = deviceInfo.DeviceModel();
                var os = deviceInfo.DeviceOs();
                Task<HttpResponseMessage> postTask;
                // The token client is shared, so its headers are cleared and rewritten and the
                // post is started inside one lock. Another caller cannot swap the headers between
                // setup and send.
                lock (block)
                {
                    HttpClientAuth.DefaultRequestHeaders.Clear();
                    HttpClientAuth.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTVERSION, clientVersion);
                    HttpClientAuth.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTMODEL, clientModel);
                    HttpClientAuth.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTDEVICE, device.ToString());
                    HttpClientAuth.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTOS, os);
                    HttpClientAuth.DefaultRequestHeaders.TryAddWithoutValidation("X-Notification-Token", firebaseToken);
                    HttpClientAuth.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTPOSITION, coordinates);

                    // The null-conditional reads fall back to "es", as the API client does.
                    string lang = CultureInfo.CurrentUICulture?.Parent?.ToString();
                    HttpClientAuth.DefaultRequestHeaders.AcceptLanguage.Clear();
                    HttpClientAuth.DefaultRequestHeaders.AcceptLanguage.Add(
                        new StringWithQualityHeaderValue(string.IsNullOrEmpty(lang) ? "es" : lang)
                    );

                    var values = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>(clientField, username),
                        new KeyValuePair<string, string>(passwordField, password),
                        new KeyValuePair<string, string>("type", type.ToString()),
                        new KeyValuePair<string, string>("grant_type", grantType),
                        new KeyValuePair<string, string>("token", customerToken)
                    };
                    var encodedContent = new FormUrlEncodedContent(values);
                    postTask = HttpClientAuth.PostAsync("token", encodedContent);
                }
                var response = postTask.GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    responseString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
                else
                {
                    // With auth=true, HandleBadRequest throws AuthServiceException for most
                    // statuses; a 401 still throws UnAuthorizedException.
                    HandleBadRequest(response, true);
                }
            }
            catch (OperationCanceledException ex)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, "OperationCanceledException-Service");
                // Cancellations and timeouts map to AbortedRequest, and transport failures map to
                // IncompleteRequest.
                throw new Exception(utilServices.GetStringResource(Common.Strings.AbortedRequest));
            }
            catch (HttpRequestException ex)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, "HttpRequestException-Service");
                throw new Exception(utilServices.GetStringResource(Common.Strings.IncompleteRequest));
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, "Exception-Service");
                // Only an AuthServiceException passes through with the server's message. Anything
                // else, including any exception from HandleBadRequest that is not an
                // AuthServiceException, becomes the generic ErrorOcurred message.
                if(ex is AuthServiceException)
                    throw;
                throw new Exception(utilServices.GetStringResource(Common.Strings.ErrorOcurred));
            }
            return responseString;
        }

        /// <summary>
        /// Company login: posts companyCode, username, password, type and grant_type to the token
        /// endpoint. It uses a client created for this call and disposed at the end, so no shared
        /// header state is touched and no lock is needed. Version, model, device, OS and language
        /// come from the caller rather than from the device services.
        /// </summary>
        protected static string AuthorizeUser(string email, string code, string password, int type, string grantType,
            string clientVersion, string clientModel, int device, string os, string lang, string metadata = null)
        {
            using (var httpClient = new HttpClient
            {
                BaseAddress = new Uri(GeneralHelper.CompleteUrl(Settings.AuthUrl)),
                Timeout = TimeSpan.FromSeconds(_timeout)
            })
            {
                var responseString = string.Empty;
                try
                {
                    httpClient.DefaultRequestHeaders.Clear();
                    httpClient.DefaultRequestHeaders.Add(CLIENTVERSION, clientVersion);
                    httpClient.DefaultRequestHeaders.Add(CLIENTMODEL, clientModel);
                    httpClient.DefaultRequestHeaders.Add("X-Client-Metadata", metadata);
                    httpClient.DefaultRequestHeaders.Add(CLIENTDEVICE, device.ToString());
                    httpClient.DefaultRequestHeaders.Add(CLIENTOS, os);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
                    httpClient.DefaultRequestHeaders.AcceptLanguage.Clear();
                    httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(string.IsNullOrEmpty(lang) ? "es" : lang));
                    var values = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("companyCode", code),
                        new KeyValuePair<string, string>("username", email),
                        new KeyValuePair<string, string>("password", password),
                        new KeyValuePair<string, string>("type", type.ToString()),
                        new KeyValuePair<string, string>("grant_type", grantType)
                    };
                    var encodedContent = new FormUrlEncodedContent(values);
                    Mvx.IoCProvider.Resolve<ICrashServices>().CustomLogging($"Última url llamada: {httpClient.BaseAddress}token");
                    var response = httpClient.PostAsync("token", encodedContent).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode)
                    {
                        responseString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                    else
                    {
                        HandleBadRequest(response, true);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Unlike the shared-client overload, cancellations and transport failures are
                    // not logged; only the message changes.
                    throw new Exception(utilServices.GetStringResource(Common.Strings.AbortedRequest));
                }
                catch (HttpRequestException)
                {
                    throw new Exception(utilServices.GetStringResource(Common.Strings.IncompleteRequest));
                }
                catch (Exception ex)
                {
                    // Every other exception is logged, AuthServiceException included, before the
                    // same pass-through rule is applied.
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
                    if (ex is AuthServiceException)
                        throw;
                    throw new Exception(utilServices.GetStringResource(Common.Strings.ErrorOcurred));
                }
                return responseString;
            }
        }

        /// <summary>
        /// Exchanges a refresh token for a store-scoped token through a per-call client with
        /// caller-supplied device headers. The error mapping matches the company-login overload.
        /// </summary>
        protected static string RefreshTokenStore(string clientId, string companyCode, int storeId, string refreshToken, int type, string grantType,
            string clientVersion, string clientModel, int device, string os, string lang, string metadata = null)
        {
            using (var httpClient = new HttpClient
            {
                BaseAddress = new Uri(GeneralHelper.CompleteUrl(Settings.AuthUrl)),
                Timeout = TimeSpan.FromSeconds(_timeout)
            })
            {
                var responseString = string.Empty;
                try
                {
                    lock (block)
                    {
                        httpClient.DefaultRequestHeaders.Clear();
                        httpClient.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTVERSION, clientVersion);
                        httpClient.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTMODEL, clientModel);
                        httpClient.DefaultRequestHeaders.TryAddWithoutValidation("X-Client-Metadata", metadata);
                        httpClient.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTDEVICE, device.ToString());
                        httpClient.DefaultRequestHeaders.TryAddWithoutValidation(CLIENTOS, os);
                    }
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
                    httpClient.DefaultRequestHeaders.AcceptLanguage.Clear();
                    httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(string.IsNullOrEmpty(lang) ? "es" : lang));
                    // The store id is sent as its decimal text, so 12 becomes "12".
                    var values = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("refresh_token", refreshToken),
                        new KeyValuePair<string, string>("client_id", clientId),
                        new KeyValuePair<string, string>("companyCode", companyCode),
                        new KeyValuePair<string, string>("type", type.ToString()),
                        new KeyValuePair<string, string>("grant_type", grantType),
                        new KeyValuePair<string, string>("store", storeId.ToString())
                    };
                    var encodedContent = new FormUrlEncodedContent(values);
                    Mvx.IoCProvider.Resolve<ICrashServices>().CustomLogging($"Última url llamada: {httpClient.BaseAddress}token");
                    var response = httpClient.PostAsync("token", encodedContent).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode)
                    {
                        responseString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                    else
                    {
                        HandleBadRequest(response, true);
                    }
                }
                catch (OperationCanceledException)
                {
                    throw new Exception(utilServices.GetStringResource(Common.Strings.AbortedRequest));
                }
                catch (HttpRequestException)
                {
                    throw new Exception(utilServices.GetStringResource(Common.Strings.IncompleteRequest));
                }
                catch (Exception ex)
                {
                    ICrashServices crash = Mvx.IoCProvider.Resolve<ICrashServices>();
                    // Server-status exceptions are not logged here; other unexpected exceptions
                    // are.
                    if(!(ex is ServiceException) && !(ex is AuthServiceException))
                        crash.LogNoFatalException(ex);

                    if (ex is AuthServiceException)
                        throw;
                    throw new Exception(utilServices.GetStringResource(Common.Strings.ErrorOcurred));
                }
                return responseString;
            }
        }

        /// <summary>
        /// Maps a failed response to an exception and throws it. Every path ends in a throw, so the
        /// declared Exception return value is never produced. Only some statuses pass the response
        /// body on as the message.
        /// </summary>
        private static Exception HandleBadRequest(HttpResponseMessage response, bool auth = false)
        {
            string message = string.Empty;
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.BadRequest: // a 4xx status code and is the response for malformed or invalid requests.
                case System.Net.HttpStatusCode.NotFound: // a 4xx status code and is the response when a resource is not found.
                case System.Net.HttpStatusCode.InternalServerError: // a 5xx status code and is the response for server error. 
                case System.Net.HttpStatusCode.BadGateway: // a 5xx status code and is the response for proxies to relay an error when connecting to origin servers from https, dns or other servers.
                case System.Net.HttpStatusCode.ServiceUnavailable: // a 5xx status code and is the response when servers are overloaded or are down for maintenance.
                    {
                        // For 400, 404, 500, 502 and 503 the response body becomes the message. A
                        // 404 with body "Not found" from PostToService ends as
                        // ServiceException("Not found").
                        message = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        break;
                    }
                case System.Net.HttpStatusCode.Unauthorized: // a 4xx status code and is the response when a request has not been applied because it lacks valid authentication credentials for the target resource.
                    message = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // A 401 throws before the auth flag is checked, so token calls also get
                    // UnAuthorizedException for it.
                    throw new UnAuthorizedException(message);
                case System.Net.HttpStatusCode.Forbidden: // a 4xx status code and is the response when the server is refusing to respond to it.
                case System.Net.HttpStatusCode.MethodNotAllowed: // a 4xx status code and is the response when the HTTP method is not allowed by the server.
                case System.Net.HttpStatusCode.RequestTimeout: // a 4xx status code and is the response sent on an idle connection by some servers, even without any previous request by the client.
                case System.Net.HttpStatusCode.GatewayTimeout: // a 5xx status code and is an error response in situations where a gateway or proxy does not receive a response from a remote server.
                    // These statuses leave the message empty, so the exception carries no text.
                    break;
                case System.Net.HttpStatusCode.PaymentRequired: // a 4xx status code and is the response reserved for future use.
                case System.Net.HttpStatusCode.NotAcceptable: // a 4xx status code and is the response when no content are found that conform to the criteria given by the user agent.
                case System.Net.HttpStatusCode.ProxyAuthenticationRequired: // a 4xx status code and is similar to 401 (Unauthorized), but it indicates that the client needs to authenticate itself in order to use a proxy.
                case System.Net.HttpStatusCode.NotImplemented: // a 5xx status code and is the response when the functionality that the user has requested is not supported by the server. 
                default:
                    // Every status not handled above, including the ones named here, gets the
                    // localized AbortedRequest text.
                    message = utilServices.GetStringResource(Common.Strings.AbortedRequest);
                    break;
            }
            // The auth flag only selects the exception type; the message is the same either way.
            if (auth)
                throw new AuthServiceException(message);

            throw new ServiceException(message);
        }

    }
}
