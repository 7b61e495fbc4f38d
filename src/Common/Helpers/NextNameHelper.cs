/*
 * Builds a name that is not yet in a given list by putting a naming part into one of two patterns,
 * where "$0" marks the naming part and "$1" marks a number. A regex built from both patterns picks
 * out the existing names in this family and the numbers they use. A match of the non-numbered form
 * counts as number 1. The lowest unused number decides the result: 1 gives the non-numbered form,
 * and any other number gives the numbered form.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EnsureThat;

namespace Common.Helpers
{
   /// <summary>
   /// Provides methods to create names for objects in a hierarchy.
   /// </summary>
   /// <remarks>
   /// Tries to find the first available name based on the <paramref name="namingPart" /> in the <paramref name="nonNumberedNamingPattern" />.
   /// If the naming part is already in use, then it tries to find it first unused number based on the <paramref name="numberedNamingPattern" />.
   /// </remarks>
   public sealed class NextNameHelper
   {
      public const string PreferredNamePosition = "$0";
      public const string NumberPosition = "$1";


      public static string GetName(
         string namingPart,
         IEnumerable<string> existingNames,
         string nonNumberedNamingPattern,
         string numberedNamingPattern)
      {
         Ensure.That(namingPart, nameof(namingPart)).IsNotNull();
         Ensure.That(existingNames, nameof(existingNames)).IsNotNull();
         Ensure.That(nonNumberedNamingPattern, nameof(nonNumberedNamingPattern)).IsNotNullOrWhiteSpace();
         Ensure.That(numberedNamingPattern, nameof(numberedNamingPattern)).IsNotNullOrWhiteSpace();

         int firstUnusedIndex =
            FindFirstUnusedIndex(namingPart, existingNames, nonNumberedNamingPattern, numberedNamingPattern);

         // Example: part "Table", patterns "$0" and "$0 $1", existing names {"Table", "Table 2"}.
         // The used numbers are {1, 2}, so the index is 3 and the result is "Table 3". With only
         // {"Table 2"}, index 1 is free and the result is plain "Table".
         return firstUnusedIndex == 1 ?
            nonNumberedNamingPattern.Replace(PreferredNamePosition, namingPart) :
            FormatName(numberedNamingPattern, namingPart, firstUnusedIndex);
      }


      private static int FindFirstUnusedIndex(
         string namingPart,
         IEnumerable<string> existingNames,
         string nonNumberedNamingPattern,
         string numberedNamingPattern)
      {
         var regex = CreateNameRegex(namingPart, nonNumberedNamingPattern, numberedNamingPattern);

         var usedIndices = GetUsedIndices(existingNames, regex);

         if (usedIndices.Any() == false)
            return 1;

         // A set of Count numbers cannot cover all of 1..Count+1, so First always finds a free
         // index.
         return Enumerable
            .Range(1, usedIndices.Count + 1)
            .First(index => usedIndices.Contains(index) == false);
      }


      private static Regex CreateNameRegex(string namingPart, string nonNumberedNamingPattern, string numberedNamingPattern)
      {
         // Both patterns are anchored and matched without regard to case, so "table 2" also uses
         // number 2 for the part "Table".
         return new Regex($@"^(?:{GetNamingPatternExpression(nonNumberedNamingPattern, namingPart)}|{GetNamingPatternExpression(numberedNamingPattern, namingPart)})$", RegexOptions.IgnoreCase);
      }


      private static ISet<int> GetUsedIndices(IEnumerable<string> existingNames, Regex regex)
      {
         return new HashSet<int>(existingNames
            .Select(n => regex.Match(n))
            .Where(m => m.Success)
            .Select(GetNameIndex));
      }


      private static string GetNamingPatternExpression(string namingPattern, string namingPart)
      {
         // The naming part is inserted before escaping, so any regex characters in it match
         // literally. The "$1" marker is escaped along with the rest, which is why it is replaced
         // in its escaped form.
         return Regex.Escape(namingPattern.Replace(PreferredNamePosition, namingPart))
            .Replace(Regex.Escape(NumberPosition), @"(\d+)");
      }


      private static int GetNameIndex(Match m)
      {
         // Only the numbered alternative has group 1. An unmatched group means the non-numbered
         // form, counted as 1. A digit run too large for int makes int.Parse throw.
         return m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 1;
      }


      private static string FormatName(string namingPattern, string namingPart, int number)
      {
         // The invariant culture gives plain ASCII digits whatever the current culture.
         return namingPattern
            .Replace(PreferredNamePosition, namingPart)
            .Replace(NumberPosition, number.ToString(System.Globalization.CultureInfo.InvariantCulture));
      }
   }
}
