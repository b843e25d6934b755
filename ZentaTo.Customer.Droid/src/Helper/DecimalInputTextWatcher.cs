/*
 * Keeps an Android text field from accepting more digits than allowed before or after the decimal
 * separator. It builds the text the edit would produce and splits it at the first "." or, if there
 * is none, at the first ",". Returning an empty string blocks the edit, and returning null keeps
 * it as typed.
 */
using System;
using Android.Text;
using Java.Lang;

namespace ZentaTo.Customer.Droid.Helper
{
    public class DecimalInputTextWatcher : Java.Lang.Object, IInputFilter
    {
        private int _number;
        private int _decimalPlaces;
        public DecimalInputTextWatcher(int number, int decimals)
        {
            _number = number;
            _decimalPlaces = decimals;
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var builder = new StringBuilder(dest);
            builder.Replace(dstart, dend, source.SubSequence(start, end).ToString());
            var str = builder.ToString();

            // With no separator, every character counts toward the integer limit. For example,
            // with _number 5, "12345" passes and "123456" is blocked.
            if (!str.Contains(".") && !str.Contains(",") && str.Length >= _number + 1)
                return new SpannedString("");

            // The "." check runs first, so text holding both separators is split at the dot. For
            // example, with 3 and 2, "12.345" gives decimals "345" and is blocked.
            if (str.Contains("."))
            {
                var decimals = str.Substring(str.IndexOf(".") + 1);
                var numbers = str.Substring(0, str.IndexOf("."));

                if (numbers.Length > _number || decimals.Length > _decimalPlaces)
                    return new SpannedString("");
            }
            else if (str.Contains(","))
            {
                var decimals = str.Substring(str.IndexOf(",") + 1);
                var numbers = str.Substring(0, str.IndexOf(","));

                if (numbers.Length > _number || decimals.Length > _decimalPlaces)
                    return new SpannedString("");
            }

            // Under the InputFilter contract, null means the source text is inserted unchanged.
            return null;
        }
    }
}
