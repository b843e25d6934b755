/*
 * Binding converter from bool to color: true yields CoreConstants.OrangeDark and false yields
 * OrangeLight. The parameter and culture are ignored, and a null value throws when it is unboxed.
 */
using MvvmCross.Plugin.Color;
using System.Drawing;
using System.Globalization;
using ZentaTo.Customer.Core.Helpers;

namespace ZentaTo.Customer.Core.Converter
{
    public class EditToColorValueConverter : MvxColorValueConverter
    {
        protected override Color Convert(object value, object parameter, CultureInfo culture)
        {
            if ((bool)value)
                value = CoreConstants.OrangeDark;
            else
                value = CoreConstants.OrangeLight;
            return (Color)value;
        }
    }
}
