/*
 * Scanning helpers: a code scan with top and bottom text, a card number scan, and Firebase link
 * conversion, all asynchronous.
 */
using ZentaTo.Customer.Core.Model.Navigation;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.Services
{
    public interface IScanServices
    {
        Task<string> ScanCode(string bottomText, string topText);
        Task<ScanCardModel> ScanCardNumber();
        Task<string> ConvertToDirectLinkFirebase(string link);
    }
}
