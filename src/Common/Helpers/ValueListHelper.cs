/*
 * Joins strings with ", " and splits lists in that form back into trimmed pieces.
 */
using System.Collections.Generic;
using System.Linq;

namespace Common.Helpers
{
   public static class ValueListHelper
   {
      /// <summary>
      /// Splitting uses the comma alone, so "a,b" and "a , b" both give [a, b]. Pieces that are
      /// empty before trimming are dropped, while pieces of only spaces become empty strings. A
      /// null list gives an empty sequence.
      /// </summary>
      private static readonly string[] DefaultValueSeparators =
         { DefaultValueSeparator.Trim() };

      private const string DefaultValueSeparator = ", ";


      public static string Join(IEnumerable<string> values)
      {
         return string.Join(DefaultValueSeparator, values);
      }


      public static IEnumerable<string> Split(string valueList)
      {
         return valueList?.Split(DefaultValueSeparators,
                   System.StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Trim()) ?? Enumerable.Empty<string>();
      }
   }
}
