/*
 * Store search result. It extends the shared base with a store id, address, amount and tax, and
 * autopay or web view settings.
 */
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class StoreSearchModel : StorePersonSearchModel
    {
        /// <summary>
        /// Each store result uses TypeTransaction 1 and a rounded-corner transformation of radius
        /// 24, instead of the circle used for persons.
        /// </summary>
        public StoreSearchModel()
        {
            TypeTransaction = 1;
            Transformations = new List<ITransformation>() { new RoundedTransformation(24) };
        }
        public int Id { get; set; }
        public string Address { get; set; }
        public string Distance { get; set; }
        public bool Autopay { get; set; }
        public string CatImage { get; set; }
        /// <summary>
        /// An Amount or Tax of 0 becomes empty text once it is copied into PurchaseAutopayModel.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal Tax { get; set; }
        public bool TipEnabled { get; set; }
        public bool ManualTax { get; set; }
        public string ServiceUrl { get; set; }
        public bool ShowWebView { get; set; }
        public string StoreGuid { get; set; }
        public string QrVersion { get; set; }
    }
}
