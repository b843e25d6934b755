/*
 * Wallet tile model that adds only a currency Symbol to CardWalletModel and keeps the rounded
 * image set up by the base constructor.
 */
using FFImageLoading.Transformations;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class WalletModel:CardWalletModel
    { 
        public string Symbol { get; set; }
        public WalletModel()
        {
           
        }
    }
}
