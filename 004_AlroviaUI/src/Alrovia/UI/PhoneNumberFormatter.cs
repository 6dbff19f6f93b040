/*
 * Formats a digit string as a US phone number for display, with an optional leading "1 " prefix;
 * strings of any other length pass through unchanged.
 */
using System.Linq;
using System.Text;

namespace Alrovia.UI
{
    public class PhoneNumberFormatter
    {
        /// <summary>
        /// Expects a non-null string; reading Length on null throws NullReferenceException.
        /// </summary>
        public static string ToUSADisplayFormat(string phoneNumber)
        {
            StringBuilder phoneNumberBuilder = new StringBuilder();
            // A 10-character number starting with 1 is read as the prefix plus nine digits, so
            // "1234567890" becomes "1 (234) 567-890". Otherwise "4155550123" becomes "(415)
            // 555-0123".
            if(10 == phoneNumber.Length)
            {
                if('1' == phoneNumber[0])
                {
                    phoneNumberBuilder.Append("1 ");
                    FormatUSStandardPhone(phoneNumber.Substring(1), phoneNumberBuilder);
                }
                else
                {
                    FormatUSStandardPhone(phoneNumber, phoneNumberBuilder);
                }
            }
            else if((11 == phoneNumber.Length)&&('1' == phoneNumber[0]))
            {
                // Eleven characters with a leading 1, e.g. "14155550123", become "1 (415)
                // 555-0123".
                phoneNumberBuilder.Append("1 ");
                FormatUSStandardPhone(phoneNumber.Substring(1), phoneNumberBuilder);
            }
            else
            {
                phoneNumberBuilder.Append(phoneNumber);
            }

            return phoneNumberBuilder.ToString();
        }

        /// <summary>
        /// Writes the first three characters in parentheses, then the next three, a hyphen and the
        /// rest; Substring throws if fewer than six characters are passed.
        /// </summary>
        private static void FormatUSStandardPhone(string phoneNumber, StringBuilder phoneNumberBuilder)
        {
            phoneNumberBuilder.Append("(");
            phoneNumberBuilder.Append(phoneNumber.Substring(0, 3));
            phoneNumberBuilder.Append(") ");
            phoneNumberBuilder.Append(phoneNumber.Substring(3,3));
            phoneNumberBuilder.Append("-");
            phoneNumberBuilder.Append(phoneNumber.Substring(6));
        }
    }
}
