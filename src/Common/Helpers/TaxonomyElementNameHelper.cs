/*
 * Derives element names and ids from human-readable labels. Each label goes through a fixed
 * pipeline: characters other than letters and digits become spaces, and the text is split into
 * words. Leading words that start with a digit move to the end, the words are lowercased, each is
 * passed through CapitalizeFirstChar, and the results are concatenated. The last step depends on
 * the language. The name and id variants then add the extension prefix with a colon or an
 * underscore.
 */
using System.Linq;
using System.Text;
using Common.Constants;
using Common.Extensions;
using SuccincT.Functional;

namespace Common.Helpers
{
   public static class TaxonomyElementNameHelper
   {
      private static readonly Encoding LatinEncoding = Encoding.GetEncoding("ISO-8859-8");


      public static string CreateCamelCaseNameFromLabel(string label, string languageCode)
      {
         // Null, empty or blank labels are returned unchanged, so the name and id variants also
         // return them without a prefix.
         if (string.IsNullOrWhiteSpace(label))
            return label;

         // Example: "2nd quarter-revenue" becomes "2nd quarter revenue". It splits into [2nd,
         // quarter, revenue] and is reordered to [quarter, revenue, 2nd] before the words are
         // joined.
         return label
            .Into(ReplaceInvalidCharsBySpace)
            .Into(SplitBySpace)
            .Into(OrderNameParts)
            .Into(CreateCamelCaseName)
            .Into(n => ReplaceDiacritics(n, languageCode));
      }


      public static string CreateNameFromLabel(string label, string extensionPrefix, string languageCode)
      {
         return
            CreateCamelCaseNameFromLabel(label, languageCode)
            .Into(n => TryAddExtensionPrefix(extensionPrefix, ":", n));
      }


      public static string CreateIdFromLabel(string label, string extensionPrefix, string languageCode)
      {
         return
            CreateCamelCaseNameFromLabel(label, languageCode)
            .Into(n => TryAddExtensionPrefix(extensionPrefix, "_", n));
      }


      public static string CreateLabelNamePrompt(string label, string name)
      {
         return label + " (" + name + ")";
      }


      private static string ReplaceInvalidCharsBySpace(string value)
      {
         return
            value.Select(c =>
                  char.IsLetter(c) || char.IsDigit(c) || c == ' ' ? c : ' ')
               .ConvertToString();
      }


      private static System.Collections.Generic.IReadOnlyCollection<string> SplitBySpace(string value)
      {
         return value.Split(new[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
      }


      /// <summary>
      /// Only the leading run of words that start with a digit moves, so "Q 1 total" keeps its
      /// order. RemoveEmptyEntries guarantees that every part has a first character for First.
      /// </summary>
      private static System.Collections.Generic.IEnumerable<string> OrderNameParts(
         System.Collections.Generic.IReadOnlyCollection<string> nameParts)
      {
         // Find the number prefix parts
         var numberParts = nameParts.TakeWhile(p => char.IsDigit(p.First())).ToList();

         // Move all number prefixed parts to the end
         return nameParts.Skip(numberParts.Count).Concat(numberParts);
      }


      private static string CreateCamelCaseName(System.Collections.Generic.IEnumerable<string> nameParts)
      {
         return nameParts.Select(p => p.ToLower().CapitalizeFirstChar()).Into(string.Concat);
      }


      private static string ReplaceDiacritics(string value, string languageCode)
      {
         // Languages listed in NonLatinAlphabetBased keep the text as it is. For any other
         // language, the text is encoded with ISO-8859-8 and the bytes are decoded as UTF-8.
         return LanguageCodes.NonLatinAlphabetBased.Contains(languageCode) ?
            value :
            Encoding.UTF8.GetString(LatinEncoding.GetBytes(value));
      }


      private static string TryAddExtensionPrefix(string extensionPrefix, string separator, string name)
      {
         // A label made only of symbols, such as "--", yields an empty name, and no prefix is
         // added to it.
         return string.IsNullOrWhiteSpace(name) ? name : extensionPrefix + separator + name;
      }
   }
}
