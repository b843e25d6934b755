/*
 * Binding converter from a boxed int to a color from CoreConstants. 2 gives CanceledColor and 3
 * gives ApprovedColor. Any other value gives OrangeLight, including null and a 2 boxed as a type
 * other than int.
 */
using MvvmCross.Plugin.Color;
using System.Drawing;
using System.Globalization;
using ZentaTo.Customer.Core.Helpers;

namespace ZentaTo.Customer.Core.Converter
{
    public class TransactionToColorValueConverter : MvxColorValueConverter
    {
        protected override Color Convert(object value, object parameter, CultureInfo culture)
        {
            value = value switch
            {
                2 => CoreConstants.CanceledColor,
                3 => CoreConstants.ApprovedColor,
                _ => CoreConstants.OrangeLight,
            };
            return (Color)value;
        }
    }
}
