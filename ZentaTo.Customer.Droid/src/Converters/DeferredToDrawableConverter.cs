/*
 * Picks one of two background drawables from an int and a bool converter parameter: with the
 * parameter true, value 0 gives the border background and any other value the button background,
 * and with it false the choice is reversed.
 */
using System;
using System.Globalization;

using Android.Graphics.Drawables;

using AndroidX.Core.Content;

using MvvmCross.Converters;

using Plugin.CurrentActivity;

namespace ZentaTo.Customer.Droid.Converters
{
    public class DeferredToDrawableConverter : MvxValueConverter<int, Drawable>
    {
        protected override Drawable Convert(int value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            // The parameter must be a boxed bool: null throws NullReferenceException and any other
            // type throws InvalidCastException.
            var isButton = (bool)parameter;
            if (isButton)
            {
                if (value == 0)
                {
                    return ContextCompat.GetDrawable(activity, Resource.Drawable.view_background_border);
                }
                else
                {
                    return ContextCompat.GetDrawable(activity, Resource.Drawable.button_background);
                }
            }
            else
            {
                if (value == 0)
                {
                    return ContextCompat.GetDrawable(activity, Resource.Drawable.button_background);
                }
                else
                {
                    return ContextCompat.GetDrawable(activity, Resource.Drawable.view_background_border);
                }
            }
        }
    }
}
