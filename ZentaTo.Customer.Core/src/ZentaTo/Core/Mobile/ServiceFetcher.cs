/*
 * Runs a service call that returns JSON text, deserializes it into the requested type and turns
 * each kind of failure into a ServiceResult holding error codes, messages and a severity instead
 * of throwing. Authorization and service exceptions carry a JSON body in their message, which is
 * parsed for codes and descriptions. Bodies and responses that are not valid JSON are logged as
 * non-fatal crashes and mapped to a localized format error. Both services are resolved from the
 * MvvmCross container when the static class is first used, so they must be registered before then.
 */
using Newtonsoft.Json;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Resources.Common;
using ZentaTo.Shared.Vm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaTo.Core.Mobile {
    /// <summary>
    /// Shape of the JSON found in an AuthServiceException message; its Error code and description
    /// are copied into the result.
    /// </summary>
    public class ZentaToAuthorizeException {
        public int Error { get; set; }

        public string Error_Description { get; set; }
    }

    public static class ServiceFetcher {
        private static IUtilServices utilServices = MvvmCross.Mvx.IoCProvider.Resolve<IUtilServices>();
        private static ICrashServices _crashServices = MvvmCross.Mvx.IoCProvider.Resolve<ICrashServices>();

        public static ServiceResult<TResult> FetchForPresentation<TResult>(Func<string> service) {
            ServiceResult<TResult> returnValue = new ServiceResult<TResult>();

            // Declared outside the try so the malformed-response log can include the raw text; it
            // stays empty if service() itself throws.
            string data = string.Empty;
            try {
                data = service();
                returnValue.Result = JsonConvert.DeserializeObject<TResult>(data);
            } catch (JsonReaderException ex) {
                _crashServices.SetKey("Error", null);
                _crashServices.SetKey("Error", "Respuesta en formato incorrecto");
                _crashServices.LogNoFatalException(ex, "Data " + data);
                returnValue.Errors = new List<string>() { utilServices.GetStringResource(Strings.IncorrectResponseFormat) };
            } catch (UnAuthorizedException) {
                // Session expiry is signalled with the fixed code 10000 alongside the localized
                // message.
                returnValue.Exceptions = new List<int>() { 10000 };
                returnValue.Errors = new List<string>() { utilServices.GetStringResource(Strings.SessionExpired) };
            } catch (AuthServiceException ex) {
                try {
                    ZentaToAuthorizeException theEx = JsonConvert.DeserializeObject<ZentaToAuthorizeException>(ex.Message);
                    if (theEx == null) {
                        returnValue.Errors = new List<string>() { utilServices.GetStringResource(Strings.UnknownError) };
                    } else {
                        returnValue.Exceptions = new List<int>() { theEx.Error };
                        returnValue.Errors = new List<string>() { theEx.Error_Description };
                    }
                    SendFirebaseEvent(ex.Message);
                } catch (JsonException exr) {
                    _crashServices.SetKey("Error", null);
                    _crashServices.SetKey("Error", "Respuesta en formato incorrecto");
                    _crashServices.LogNoFatalException(exr, "Data " + ex.Message);
                    returnValue.Errors = new List<string>() { utilServices.GetStringResource(Strings.IncorrectResponseFormat) };
                }
            } catch (ServiceException ex) {
                try {
                    ZentaToExceptionVm theEx = JsonConvert.DeserializeObject<ZentaToExceptionVm>(ex.Message);
                    // Deserializing the body "null" yields null, which maps to the generic
                    // unknown-error message.
                    if (theEx == null) {
                        returnValue.Errors = new List<string>() { utilServices.GetStringResource(Strings.UnknownError) };
                    } else {
                        returnValue.Exceptions = new List<int>() { theEx.Code };
                        returnValue.Errors = new List<string>() { theEx.Message };
                        returnValue.Severiry = theEx.Severity;
                        // The top-level code and message come first, then one entry per nested
                        // error, so Exceptions and Errors stay index-aligned; for example, code 5
                        // with two nested errors gives three codes and three messages.
                        if (theEx.Errors != null && theEx.Errors.Any()) {
                            foreach (var e in theEx.Errors) {
                                returnValue.Exceptions.Add(e.Code);
                                returnValue.Errors.Add(e.Message);
                            }
                        }
                    }
                    SendFirebaseEvent(ex.Message);
                } catch (JsonException exr) {
                    _crashServices.SetKey("Error", null);
                    _crashServices.SetKey("Error", "Respuesta en formato incorrecto");
                    _crashServices.LogNoFatalException(exr, "Data " + ex.Message);
                    returnValue.Errors = new List<string>() { utilServices.GetStringResource(Strings.IncorrectResponseFormat) };
                }
            } catch (Exception ex) {
                // Any other failure, including one thrown by service() itself, only adds its
                // message; Exceptions stays empty.
                returnValue.Errors = new List<string>() { ex.Message };
            }
            // A call that succeeded but deserialized to null, such as the body "null", returns
            // null instead of a result, so callers must check for null before HasErrors.
            if (!returnValue.HasErrors && returnValue.Result == null) {
                return null;
            } else {
                return returnValue;
            }
        }

        private static void SendFirebaseEvent(string message) {
            utilServices.SendFirebaseEvent("service_bad_response", new Dictionary<string, object>() { { "message", message } });
        }
    }

    /// <summary>
    /// HasErrors needs Errors to be non-null; the constructor starts both lists empty and Severiry
    /// at 0.
    /// </summary>
    public class ServiceResult<TResult> {
        public ServiceResult() {
            this.Errors = new List<string>();
            this.Exceptions = new List<int>();
            this.Severiry = 0;
        }

        public IList<int> Exceptions { get; set; }

        public TResult Result { get; set; }

        public IList<string> Errors { get; set; }

        public bool HasErrors {
            get {
                return this.Errors.Count > 0;
            }
        }
        public int Severiry { get; set; }
    }
}
