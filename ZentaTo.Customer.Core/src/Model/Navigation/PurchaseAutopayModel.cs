/*
 * Builds the purchase model for paying a store from a store search result. It turns numeric values
 * into display strings and decides which currency is the default.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Vm;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PurchaseAutopayModel : PurchaseStoreModel
    {
        public string Tax { get; set; }
        public List<CurrencyDb> Currencies { get; set; }
        public bool Services { get; set; }
        public bool Tip { get; set; }
        public bool ManualTax { get; set; }
        public string QrVersion { get; set; }
        public string LinkId { get; set; }
        public string Reference { get; set; }
        public PurchaseAutopayModel(StoreSearchModel result, int currency = 0, bool services = false, List<ProductItem> products = null)
        {
            Store = result.Name;
            // The timestamp text comes from the current time. It is formatted with es-ES when the
            // UI language is Spanish and with the current UI culture otherwise.
            DateTime = System.DateTime.Now.ToUniversalTime().ToLocalStringDateFormat(string.Empty, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es" ? new CultureInfo("es-ES") : CultureInfo.CurrentUICulture);
            Image = !string.IsNullOrEmpty(result.Image) ? result.Image.UrlForImage() : "res:store.png";
            Type = 10;
            Id = result.Id;
            // An amount or tax of zero becomes an empty string instead of a formatted 0.
            Amount = result.Amount == 0 ? string.Empty : result.Amount.ToString().FormatForDecimal();
            Tax = result.Tax == 0 ? string.Empty : result.Tax.ToString().FormatForDecimal();
            ImageBack = !string.IsNullOrEmpty(result.CatImage) ? result.CatImage.UrlForImage(300) : "";
            // When currency is 0, each currency keeps its own Default flag. Otherwise only the
            // currency with the matching id is the default: for example, currency 2 over ids 1 and
            // 2 gives false, true. If result.Currencies is null, Select throws.
            Currencies = result.Currencies.Select(x => new CurrencyDb()
            {
                Id = x.Id,
                Name = x.Name,
                Default = currency == 0 ? x.Default : currency == x.Id,
                Symbol = x.Symbol,
            }).ToList();
            Services = services;
            Tip = result.TipEnabled;
            ManualTax = result.ManualTax;
            Products = products;
            QrVersion = result.QrVersion;
            LinkId = result.LinkId;
            Reference = result.Reference;
        }
    }
}
