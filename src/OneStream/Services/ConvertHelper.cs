/*
 * Converts between UTF-8 text and its Base64 form, each method undoing the other for valid input.
 */
using System;
using System.Text;

namespace OneStream.Services
{
	internal static class ConvertHelper
    {
        public static string Utf8ToBase64String(string utf8)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(utf8));
        }

        public static string FromBase64StringToUtf8(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
