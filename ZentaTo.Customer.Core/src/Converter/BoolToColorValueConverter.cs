/*
 * Binding converter from bool to color: true yields the color at alpha 100 of 255, and false
 * yields the same color fully opaque. A null value throws when it is unboxed.
 */
using MvvmCross.Plugin.Color;
using System.Drawing;
using System.Globalization;

namespace ZentaTo.Customer.Core.Converter
{
    public class BoolToColorValueConverter : MvxColorValueConverter
    {
        protected override Color Convert(object value, object parameter, CultureInfo culture)
        {
            if ((bool)value)
                return Color.FromArgb(100, 151, 33, 255);
            else
                return Color.FromArgb(255, 151, 33, 255);
        }
    }
}
