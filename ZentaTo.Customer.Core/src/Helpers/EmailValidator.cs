using System.Text.RegularExpressions;

namespace ZentaTo.Customer.Core.Helpers
{
    public static class EmailValidator
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>
        /// One "@" with text on both sides and a dot in the domain; no spaces.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && EmailRegex.IsMatch(email);
        }
    }
}
