/*
 * Maps an integer card brand code to a drawable resource id for binding.
 */
using System;
using System.Globalization;

using Android.Graphics;

using FFImageLoading;
using FFImageLoading.Transformations;

using MvvmCross.Converters;

using ZentaTo.Customer.Core.Model.Navigation;

namespace ZentaTo.Customer.Droid.Converters
{
    public class CardBrandToImageConverter : MvxValueConverter<int, int>
    {
        protected override int Convert(int value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            // Only -1, 3 and 4 have their own images; every other value, 0 included, falls to
            // default, so a code of 1 yields card_default_h.
            switch (value)
            {   
                //DELETE
                case -1:
                    return Resource.Drawable.from_wallet_h;

                //AMERICAN EXPRESS
                case 3:
                    return Resource.Drawable.amex_h;

                //MASTERCARD
                case 4:
                    return Resource.Drawable.mastercard_h;

                //DEFAULT CARD 
                default:
                    return Resource.Drawable.card_default_h;
            }
        }
    }
}
