/*
 * Shared sizes, colours, text markers and server settings used across the customer app. Most
 * members are static fields or consts, and the two URL properties are computed on each read from
 * Settings.ApiUrl.
 */
using System.Drawing;

namespace ZentaTo.Customer.Core.Helpers
{
	public static class CoreConstants
	{
		public const int CustomerSize = 300;
		public const int CardSizeX = 300;
		public const int CardSizeY = 180;
		public const int StoreSize = 150;
		public const int BankSize = 100;
		public static Color ApprovedColor = Color.FromArgb(255, 123, 204, 86);
		public static Color CanceledColor = Color.FromArgb(255, 108, 108, 108);
		/// <summary>
		/// Colours built with alpha 255 here are fully opaque.
		/// </summary>
		public static Color OrangeLight = Color.FromArgb(255, 255, 174, 21);
		public static Color OrangeDark = Color.FromArgb(255, 255, 145, 03);
		public static Color RedColor = Color.FromArgb(255, 218, 51, 21);
		public static Color GrayColor = Color.FromArgb(255, 112, 112, 112);
		/// <summary>
		/// Same shade as GrayColor, since 112 is 0x70.
		/// </summary>
		public static string StringGrayColor = "#707070";
		public static string StringOrangeColor = "#FF8F27";
		public const string AmountMin = "0.10";
		public static int DaysUntilReview = 7;
		public static int LaunchesUntilReview = 10;

		public enum HeaderType
		{
			None,
			AutoPay,
			Payment,
			P2PSend,
			P2PReceive,
			Wallet,
			Close
		}

		public static Color ActiveColor = Color.FromArgb(255, 151, 33, 255);
		/// <summary>
		/// Same colour as ActiveColor, but with alpha 100, so it is partly transparent.
		/// </summary>
		public static Color LockedColor = Color.FromArgb(100, 151, 33, 255);
		/// <summary>
		/// UrlForImage treats any image text containing this value as having no image.
		/// </summary>
		public static string EmptyImage = "http://abc.png";
		/// <summary>
		/// AddTestIfNotExist compares against this suffix without regard to case.
		/// </summary>
		public static string TestSuffix = "(Test)";
		/// <summary>
		/// The API address in use (Settings.ApiUrl), shown by the environment dialog.
		/// </summary>
		public static string BaseMainUrl => Settings.ApiUrl;
		public static bool SecureProduction => BaseMainUrl.StartsWith("https://");
	}
}
