using System;
using System.Text;
using Words = Services.Properties.Resources;

namespace Services.Utilities
{
  public static class Utility
  {
    /// <summary>
    /// Two uppercase hex digits per byte, so { 10, 255 } gives "0AFF". A null or empty array gives
    /// "".
    /// </summary>
    public static string ToHex(byte[] ba)
    {
      if (ba == null || ba.Length == 0)
      {
        return "";
      }
      var format = "{0:X2}";
      var sb = new StringBuilder();

      foreach (var t in ba)
      {
        sb.Append(string.Format(format, t));
      }

      return sb.ToString();
    }

    /// <summary>
    /// Null or empty input gives null, not an empty array, which differs from ToHex.
    /// </summary>
    public static byte[] FromHex(string hexEncoded)
    {
      //Catch null Values.
      if (hexEncoded == null || hexEncoded.Length == 0)
      {
        return null;
      }

      try
      {
        // Integer division drops a trailing odd character, so "ABC" decodes to only { 0xAB }.
        int l = Convert.ToInt32(hexEncoded.Length / 2);
        byte[] b = new byte[l];
        for (int i = 0; i < l; i++)
        {
          b[i] = Convert.ToByte(hexEncoded.Substring(i * 2, 2), 16);
        }

        return b;
      }
      catch (Exception e)
      {
        // Any parse failure is rethrown as FormatException carrying the input text, with the
        // original exception as the inner exception.
        throw new FormatException(Words.UtilityNotHexEncodingMessage + Environment.NewLine +
                                  hexEncoded + Environment.NewLine, e);
      }
    }

    /// <summary>
    /// Convert an Base64 string to a byte array.
    /// </summary>
    /// <param name="base64Encoded">An Base64 encoded string</param>
    /// <returns>A byte[] that represents the string with all data encoded</returns>
    public static byte[] FromBase64(string base64Encoded)
    {
      //Catch null Values.
      if (base64Encoded == null || base64Encoded.Length == 0)
      {
        // As in FromHex, empty input maps to null.
        return null;
      }

      //Convert string from base64
      try
      {
        var b = Convert.FromBase64String(base64Encoded);
        return b;
      }
      catch (FormatException e)
      {
        throw new FormatException(Words.UtilityNotBase64EncodingMessage + Environment.NewLine +
                                  base64Encoded + Environment.NewLine, e);
      }
    }

    /// <summary>
    /// COnvert an byte[] array to an Base64 string.
    /// </summary>
    /// <param name="b">Any byte array</param>
    /// <returns>A string where the byte[] content is Base64 encoded.</returns>
    public static string ToBase64(byte[] b)
    {
      // Null and empty both give "", so ToBase64 and FromBase64 do not round-trip an empty array.
      if (b == null || b.Length == 0)
      {
        return "";
      }

      return Convert.ToBase64String(b);
    }
  }
}
