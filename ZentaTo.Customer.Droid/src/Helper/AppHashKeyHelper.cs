using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Android.Content;
using Android.Content.PM;

namespace ZentaTo.Customer.Droid.Helper
{
    /// <summary>
    /// The 11-character hash the SMS Retriever API looks for at the end of a verification SMS.
    /// </summary>
    public static class AppHashKeyHelper
    {
        private const int NumHashedBytes = 9;
        private const int NumBase64Chars = 11;

        /// <summary>
        /// SHA-256 of "package signature" (the signing certificate as a hex string), first 9 bytes,
        /// Base64 without padding, first 11 characters.
        /// </summary>
        public static string GetAppHashKey(Context context)
        {
            var packageName = context.PackageName;
            var packageInfo = context.PackageManager.GetPackageInfo(packageName, PackageInfoFlags.Signatures);
            var signature = packageInfo.Signatures.First().ToCharsString();

            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes($"{packageName} {signature}"));
                return Convert.ToBase64String(hash, 0, NumHashedBytes).Substring(0, NumBase64Chars);
            }
        }
    }
}
