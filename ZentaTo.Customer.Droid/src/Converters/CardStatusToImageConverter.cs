/*
 * Maps a whole CardModel to a status tag drawable for binding, with the same table as the card
 * list adapter's status icon lookup: expiry wins, status 3 gets the block tag, 7 through 11 the
 * expired tag, and the rest the limit tag.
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
    public class CardStatusToImageConverter : MvxValueConverter<CardModel, int>
    {
        protected override int Convert(CardModel value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            // The model is not null-checked, so a null value throws NullReferenceException here.
            if (value.IsExpired)
            {
                return Resource.Drawable.tag_expired_h;
            }

            switch (value.StatusId)
            {
                //Block
                case 3:
                    return Resource.Drawable.tag_balance_block_h;

                //Locked
                case 1:
                //Pending of Validation 
                case 2:
                //Pending of Annulment
                case 4:
                //Cancelled
                case 5:
                //Insufficiet balance
                case 12:
                //Withdrawal Limit Exceeded
                case 13:
                    return Resource.Drawable.tag_limit_balance_h;

                //No active
                case 7:
                //No active (Invalid origin)
                case 8:
                //Expired
                case 9:
                //No active (unknown)
                case 10:
                //No active (Lost or stolen)
                case 11:
                    return Resource.Drawable.tag_expired_h;
                
                // Unlisted codes such as 6 or 14 get the same limit tag as the listed pending and
                // balance cases, so removing those cases would not change any result.
                default:
                    return Resource.Drawable.tag_limit_balance_h;
            }
        }
    }

}
