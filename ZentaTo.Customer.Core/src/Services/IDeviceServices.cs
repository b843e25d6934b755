/*
 * Platform services that the shared core calls for device model and OS, the database file path,
 * opening settings, sharing links and purchase summaries, WhatsApp messages, QR downloads, app
 * review and an HttpClient.
 */
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Referral;
using System.Net.Http;

namespace ZentaTo.Customer.Core.Services
{
    public interface IDeviceServices
    {
        string GetDatabasePath(string DatabaseName);
        DeviceTypeEnum CurrentPlatform();
        string DeviceModel();
        string DeviceOs();
        void OpenSettingsApp();
        void ShareLink(string shortLink, SocialNetwork app);
        void SendToWhatsApp(string number, string message);
        HttpClient HttpClientInstance();
        void GenerateDownloadQr(string qrLink, string amount = null);
        void ShareSummaryTransfer(PurchaseSummaryModel purchaseSummary, string status);
        void ReviewApp();
    }
}
