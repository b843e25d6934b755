/*
 * Platform utilities: string resources, app version and version code, Firebase events with
 * optional data, market navigation, notification checks, an app hash and waiting for SMS.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Core.Services
{
    public interface IUtilServices
    {
        string GetStringResource(string resText);
        string GetVersion();
        string GetVersionCode();
        void SendFirebaseEvent(string eventName, IDictionary<string, object> data = null);
        void NavigateMarket();
        void VerifyNotifications();
        string AppHash();
        void WaitForSMS();
    }
}
