/*
 * Maps an int status to a filter status drawable, comparing it against eStatusType values.
 */
using System;
using System.Globalization;

using MvvmCross.Converters;

using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Model.Sales;

namespace ZentaTo.Customer.Droid.Converters
{
    public class StatusToDrawableConverter : MvxValueConverter<int, int>
    {
        protected override int Convert(int value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            switch (value)
            {
                case (int)eStatusType.Approved:
                    return Resource.Drawable.filter_status_approved;
                case (int)eStatusType.Denied:
                    return Resource.Drawable.filter_status_denied;
                // Any value that is neither Approved nor Denied, including unknown ints, gets the
                // pending drawable.
                default:
                    return Resource.Drawable.filter_status_pending;                
            }
        }
    }
}
