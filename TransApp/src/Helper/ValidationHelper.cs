using System.Linq;
using System.Text.RegularExpressions;

namespace TransApp.Helper
{
    /// <summary>
    /// Checks of the user profile's contact fields.
    /// </summary>
    public static class ValidationHelper
    {
        static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        static readonly Regex PhonePattern = new Regex(@"^\+?[0-9 ()\-]+$");

        /// <summary>
        /// One "@" between a name and a domain with a dot, no spaces.
        /// </summary>
        public static bool ValidateEmailAddress(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && EmailPattern.IsMatch(email.Trim());
        }

        /// <summary>
        /// Digits with an optional leading "+", spaces, dashes and brackets; 7 to 15 digits.
        /// </summary>
        public static bool ValidatePhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber) || !PhonePattern.IsMatch(phoneNumber.Trim()))
            {
                return false;
            }
            var digits = phoneNumber.Count(char.IsDigit);
            return digits >= 7 && digits <= 15;
        }
    }
}
