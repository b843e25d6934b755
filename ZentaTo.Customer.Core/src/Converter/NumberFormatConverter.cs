/*
 * MvvmCross value converters that format digit strings for display and strip them back to digits.
 * Both converters first delete every non-digit. The card converter then groups the digits in
 * fours, and the phone converter applies a 3-, 7- or 10-digit layout. ConvertBack on each returns
 * only the digits.
 */
using System.Linq;
using System.Text;
using MvvmCross.Converters;
using ZentaTo.Customer.Core.Helpers;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
namespace ZentaTo.Customer.Core.Converter
{
    public class NumberFormatConverter
    {
        public class CreditCardNumberValueConverter
            : MvxValueConverter
        {
            public override object Convert(object value, Type targetType, object parameter,
                CultureInfo culture)
            {
                if (value == null)
                {
                    value = "";
                }
                // Grouping the CreditCard number in blocks of 4 digits separated
                // by space
                var sbReplace = new StringBuilder(Regex.Replace(value.ToString(), "\\D", ""));
                // Inserting from the last block back keeps the earlier positions valid.
                // "4111-1111-1111-1111" gives 16 digits, spaces go in at 16, 12, 8 and 4, and Trim
                // drops the trailing one, giving "4111 1111 1111 1111". Six digits give "1234 56".
                foreach (int pos in Enumerable.Range(0, sbReplace.Length / 4).Reverse())
                {
                    sbReplace.Insert((4 * pos) + 4, " ");
                }
                return sbReplace.ToString().Trim();
            }

            public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Unlike Convert, this method does not replace a null value with an empty string.
                return Regex.Replace(value.ToString(), "\\D", "");
            }
        }

        public class PhoneNumberValueConverter
           : MvxValueConverter
        {
            /// <summary>
            /// As in the card converter, a null value is treated as an empty string before
            /// ToString is called.
            /// </summary>
            public override object Convert(object value, Type targetType, object parameter,
                CultureInfo culture)
            {
                // Clean up all non-digits
                var oValto = Regex.Replace((value ?? "").ToString(), "\\D", "");

                // Check 3, 7 or 10 digit formatting
                if (oValto.Length <= 3)
                    return oValto;
                // Four to seven digits: "5551234" gives "555-1234".
                if (oValto.Length <= 7)
                    return string.Format("{0}-{1}", oValto.Substring(0, 3), oValto.Substring(3));
                // Eight or more digits: "5551234567" gives "(555) 123-4567". Digits past the sixth
                // all stay in the last group, so "55512345" gives "(555) 123-45".
                return string.Format("({0}) {1}-{2}", oValto.Substring(0, 3), oValto.Substring(3, 3), oValto.Substring(6));
            }

            public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Regex.Replace(value.ToString(), "\\D", "");
            }
        }
    }
}
