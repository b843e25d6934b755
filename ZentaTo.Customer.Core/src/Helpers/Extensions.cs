/*
 * Extension helpers for strings, dates, card and wallet balances, image URLs and phone numbers.
 * Amount text is made tolerant through one shared path: NumericChars strips unwanted characters,
 * commas become dots, and parse failures turn into zero instead of exceptions. Balance helpers
 * feed card and wallet Balance text through that path. BalanceFormated reads the currency name
 * from the Realm database.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.Common;
using ZentaTo.Shared.Vm;
using Realms;
using PhoneNumbers;
using ZentaTo.Customer.Core.Validation;

namespace ZentaTo.Customer.Core.Helpers
{
	public static class Extensions
	{
		/// <summary>
		/// Both the date and the time are shown in local time. When todayText is given and the date
		/// falls on today's local date, todayText replaces the date part. A null culture means the
		/// current culture.
		/// </summary>
		public static string ToLocalStringDateFormat(this DateTime datetime, string todayText = null, CultureInfo culture = null)
		{
			if (string.IsNullOrEmpty(todayText))
				return datetime.ToLocalTime().ToString("d", culture) + " " + datetime.ToLocalTime().ToString("t", culture);

			if (DateTime.Compare(datetime.ToLocalTime().Date, DateTime.Now.ToLocalTime().Date) == 0)
				return todayText + " " + datetime.ToLocalTime().ToString("t", culture);

			return datetime.ToLocalTime().ToString("d", culture) + " " + datetime.ToLocalTime().ToString("t", culture);
		}

		public static string FormatForDecimal(this string amount)
		{
			if (string.IsNullOrEmpty(amount))
				amount = "0";
			// The invariant separator is always ".", so in practice each comma becomes a dot, and
			// "1,5" is read as 1.5.
			var cleanAmount = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator == "." ?
			                  amount.Replace(',', CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator[0]) :
			                  amount.Replace('.', CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator[0]);
			decimal value = 0m;
			try
			{
				// Text that won't parse, such as "1.000.5", leaves value at 0, so the result is
				// "0.00".
				value = Decimal.Parse(cleanAmount, CultureInfo.InvariantCulture.NumberFormat);
			}
			catch (Exception)
			{

			}
			var result = value.ToString("0.00");
			// ToString("0.00") follows the current culture, so any comma in the result is turned
			// back into a dot.
			return result.Replace(",", ".");
		}

		public static decimal ToDecimal(this string amount)
		{
			if (string.IsNullOrEmpty(amount))
				amount = "0";

			// Spaced text is cut down to its digits, dots and commas, so "1 234,5" becomes
			// "1234,5", then 1234.5. This also drops any minus sign.
			if (amount.Contains(" "))
				amount = NumericChars(amount.ToCharArray(), true);
			amount = string.IsNullOrEmpty(amount) ? "0" : (amount.Length == 0 ? "0" : amount);
			decimal converted;
			// The parse result is ignored, so a failed parse returns 0.
			Decimal.TryParse(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator == "." ?
			                 amount.Replace(',', CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator[0]) :
			                 amount.Replace('.', CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator[0]), NumberStyles.Number,
			                 CultureInfo.InvariantCulture.NumberFormat, out converted);
			return converted;
		}

		public static int ToInt(this string amount)
		{
			if (string.IsNullOrEmpty(amount))
				amount = "0";

			// Spaced text keeps only its digits, so "1 200" gives 1200. Text like "12.5" fails to
			// parse and gives 0.
			if (amount.Contains(" "))
				amount = NumericChars(amount.ToCharArray(), false);
			amount = string.IsNullOrEmpty(amount) ? "0" : (amount.Length == 0 ? "0" : amount);
			int result;
			int.TryParse(amount, out result);
			return result;
		}

		/// <summary>
		/// Removes ZentaTo cards with a zero balance from the list passed in. The same list is
		/// changed and returned.
		/// </summary>
		public static List<CardDbRealm> ExcludeZentaToCardAmountZero(this List<CardDbRealm> cards)
		{
			// The ZentaTo cards are copied into a separate list first. Removing from cards while
			// enumerating cards itself would throw.
			var zentato = cards.Where(x => x.CardTypeId == (long)CardTypeEnum.ZentaToCard).ToList();
			if (zentato.Any())
			{
				foreach (var card in zentato)
				{
					if (card.GetBalance() == 0)
						cards.Remove(card);
				}
			}
			return cards;
		}

		static string NumericChars(char[] amount, bool dec)
		{
			var sb = new StringBuilder();
			// By default only digits pass the filter. With dec set, dots and commas pass too, and
			// all other characters (signs, letters, spaces, currency marks) are dropped.
			Func<char, bool> select = c => char.IsDigit(c);
			if (dec)
			{
				select = c => c == '.' || c == ',' || char.IsDigit(c);
			}
			foreach (char c in amount.Where(select))
			{
				sb.Append(c);
			}
			return sb.ToString();
		}

		public static decimal GetBalance(this CardDbRealm card)
		{
			return GetBalanceCard(card.Balance);
		}

		public static decimal GetBalance(this CardDb card)
		{
			return GetBalanceCard(card.Balance);
		}

		/// <summary>
		/// For example, "$ 12,50" filters to "12,50" and converts to 12.50. Empty text, or text
		/// with no digits, gives 0.
		/// </summary>
		private static decimal GetBalanceCard(string bal)
		{
			if (string.IsNullOrEmpty(bal))
				return 0;

			var balance = NumericChars(bal.ToCharArray(), true);
			if (balance.Length == 0)
				return 0;
			var ret = balance.ToDecimal();
			return ret;
		}

		public static string GetBalanceFormated(this CardDbRealm card)
		{
			return BalanceFormated(card.Balance, card.Currency);
		}

		public static string GetBalanceFormated(this CardDb card)
		{
			return BalanceFormated(card.Balance, card.Currency);
		}

		static string BalanceFormated(string bal, int curr)
		{
			// The balance text is shown as stored, with commas swapped for dots; it is not
			// re-parsed.
			var balance = string.IsNullOrEmpty(bal) ? "0.00" : bal.Replace(",", ".");
            RealmDatabaseServices.Instance.Execute(realm =>
            {
                // The card's currency id is the Realm key. If the currency isn't found, the
                // balance is returned without a name prefix.
                var currency = realm.Find<CurrencyDbRealm>((long)curr);
                if (currency != null)
                    balance = currency.Name + " " + balance;
            });
			return balance;
		}

		public static string UrlForImage(this string image, int width = 300, string defaultImage = null)
		{
			// With no usable image, defaultImage is returned, or the original text when no default
			// is given.
			if (string.IsNullOrEmpty(image) || image.Contains(CoreConstants.EmptyImage))
				return defaultImage ?? image;

			// Only a bare name (no "http", no "res:" start, no slash) is expanded into the asset
			// URL, with the width inserted.
			if (!image.Contains("http") && !image.StartsWith("res:") && !image.Contains("/"))
				return $"https://assets.example/image-original-w{width}/{image}";
			return image;
		}

		public static DateTime ToDateTime(this string dateString, string format = "dd/MM/yyyy")
		{
			// Text with exactly three slash-separated parts must match format exactly, or
			// ParseExact throws. Any other text falls back to the current time.
			if (dateString.Split('/').Length == 3)
				return DateTime.ParseExact(dateString, format, CultureInfo.InvariantCulture);

			return DateTime.Now;
		}

		public static bool IsAllDigits(this string str, bool checkNull = false)
		{
            if (checkNull && str.IsNullOrEmpty())
                return false;
			// Only ASCII 0–9 count. An empty string passes unless checkNull is set.
			return str.All(c => c >= '0' && c <= '9');
		}

		public static bool IsNullOrEmpty<TSource>(this IEnumerable<TSource> source)
		{
			return source == null || !source.Any();
		}

		public static bool IsNotNullOrEmpty<TSource>(this IEnumerable<TSource> source)
		{
			return source != null && source.Any();
		}

		public static string AddTestIfNotExist(this string str, bool test)
		{
			if (test)
			{
				if (str.ToLower().Contains(CoreConstants.TestSuffix.ToLower()))
					return str;
				// " (Test)" is added once, separated by a space.
				return $"{str} {CoreConstants.TestSuffix}";
			}
			return str;
		}

		/// <summary>
		/// Follows the same steps as the card balance: keep digits, dots and commas, then convert,
		/// with 0 for empty results.
		/// </summary>
		public static decimal GetBalance(this WalletDbRealm wallet)
		{
			if (string.IsNullOrEmpty(wallet.Balance))
				return 0;

			var balance = NumericChars(wallet.Balance.ToCharArray(), true);
			if (balance.Length == 0)
				return 0;
			var ret = balance.ToDecimal();
			return ret;
		}

		public static decimal GetBalance(this WalletDb wallet)
		{
			if (string.IsNullOrEmpty(wallet.Balance))
				return 0;

			var balance = NumericChars(wallet.Balance.ToCharArray(), true);
			if (balance.Length == 0)
				return 0;
			var ret = balance.ToDecimal();
			return ret;
		}

		public static string Remove(this string s, IEnumerable<char> chars)
		{
			// Every occurrence of each listed character is removed.
			var removeChars = string.Concat(chars);
			return new string(s.ToCharArray().Where(c => !removeChars.Contains(c)).ToArray());
		}

		public static CurrencyDb ToCurrencyDb(this AutoPayCurrency au)
		{
			return new CurrencyDb
            {
				Default = au.Default,
				Id = au.Id,
                Name = au.IsoCodeA,
				Symbol = au.Symbol
			};
		}

		public static string RemoveCharPhone(this string s)
		{
			var removeChars = "()-";
			// Removes parentheses and hyphens only; spaces and "+" stay.
			return new string(s.ToCharArray().Where(c => !removeChars.Contains(c)).ToArray());
		}

		public static string RemoveFinalSlash(this string url)
		{
			if (url.IsNullOrEmpty())
				return url;
			if (url.EndsWith("/"))
				return url.Substring(0, url.Length - 1);
			return url;
		}

		public static PhoneRegionModel ValidateAndGetRegionCode(this BaseViewModel viewModel, string phoneNumber, int prefix, string region = "EC")
		{
            var ret = new PhoneRegionModel();
            // A leading "00" international prefix becomes "+", so "0012…" is parsed as "+12…".
            if (phoneNumber.StartsWith("00"))
                phoneNumber = phoneNumber.Remove(0, 2).Insert(0, "+");
            if (phoneNumber.StartsWith("00"))
                phoneNumber = phoneNumber.Remove(0, 2).Insert(0, "+");
			try
			{
                var phoneUtil = PhoneNumberUtil.GetInstance();
                // Numbers without "+" are read as belonging to the given region.
                var proto = phoneUtil.Parse(phoneNumber, region);
                if (phoneUtil.IsValidNumber(proto))
                    return new PhoneRegionModel
                    {
                        Prefix = proto.CountryCode,
                        PhoneNumber = proto.NationalNumber.ToString(),
                        Valid = true
                    };
            }
			catch
			{
			}
			// Reached when the number is invalid or parsing throws. The user sees the
			// invalid-number message, and a default model is returned.
			ValidationHandler.Instance.ShowErrors(new List<string> { viewModel.Utilities.GetStringResource(Strings.InvalidPhoneNumber) }, 0, true);
			return ret;
		}

		public static string Capitalize(this string s)
		{
			if (s == string.Empty || s.Length == 0)
				return "";
			// Only the first character is upper-cased, using the current culture; the rest is
			// unchanged.
			return s.First().ToString().ToUpper() + s.Substring(1);
		}
	}
}
