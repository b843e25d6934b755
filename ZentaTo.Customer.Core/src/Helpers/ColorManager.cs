/*
 * Turns hex colour text into System.Drawing.Color. ToRgbaHex expands the text to eight digits in
 * red, green, blue, alpha order. FromHex parses those digits as one unsigned integer and splits it
 * into bytes, throwing ArgumentException when the text can't be expanded or parsed.
 */
using System.Globalization;
using System;
namespace ZentaTo.Customer.Core.Helpers
{
	public static class ColorManager
	{
		public static System.Drawing.Color FromHex(this string hex)
		{
			byte a;
			byte r;
			byte g;
			byte b;

			FromHex(hex, out a, out r, out g, out b);

			return System.Drawing.Color.FromArgb(a, r, g, b);
		}

		public static void FromHex(string hex, out byte a, out byte r, out byte g, out byte b)
		{
			hex = ToRgbaHex(hex);

			uint value;

			if (hex == null || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
				throw new System.ArgumentException("Hexadecimal string is not in the correct format.", "hex");

			// Alpha is the lowest byte because the digits run red, green, blue, alpha; "FF8F27"
			// becomes "FF8F27FF", giving red FF, green 8F, blue 27 and alpha FF.
			a = (byte)value;
			r = (byte)(value >> 24);
			g = (byte)(value >> 16);
			b = (byte)(value >> 8);
		}

		static string ToRgbaHex(string hex)
		{
			hex = hex.StartsWith("#") ? hex.Substring(1) : hex;

			if (hex.Length == 8)
				return hex;

			if (hex.Length == 6)
				return hex + "FF";

			// Lengths 5, 7 and over 8 return null, which FromHex rejects.
			if (hex.Length < 3 || hex.Length > 4)
				return null;

			// Each digit is doubled in order, so "1234" becomes "11223344" (red 11, green 22, blue
			// 33, alpha 44), and "123" gains an opaque "FF".
			var a = char.ToString(hex[0]);
			var r = char.ToString(hex[1]);
			var g = char.ToString(hex[2]);
			var b = hex.Length == 3 ? "F" : char.ToString(hex[3]);

			return a + a + r + r + g + g + b + b;
		}

	}
}
