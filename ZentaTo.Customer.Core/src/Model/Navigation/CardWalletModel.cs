/*
 * Display model for a card or wallet tile with an amount, a color, a currency and selection flags.
 */
using System.Collections.Generic;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class CardWalletModel:ImageModel
    { 
        public string Amount { get; set; }
        public string Color { get; set; }       
        public string Currency { get; set; }  
        public bool IsWallet { get; set; }
        public bool Selected { get; set; }
        /// <summary>
        /// Each instance starts with one RoundedTransformation(24, 100, 100) for its image;
        /// replacing the Transformations list drops it.
        /// </summary>
        public CardWalletModel()
        {
            Transformations = new List<ITransformation>
            {
                new RoundedTransformation(24, 100, 100)
            };
        }
    }
}
