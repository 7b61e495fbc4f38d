/*
 * Turns an expression into a composite format string. It first doubles every brace, then replaces
 * whole-word occurrences of each variable name with a numbered placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Common.Helpers
{
   public static class StringFormatHelper
   {
      private static readonly Regex BracesRegex =
         new Regex(@"(?:[{}])", RegexOptions.Compiled);


      public static string CreatePattern(string expression, IEnumerable<string> variableNames)
      {
         int i = 0;

         // Placeholders follow the order of variableNames, so "a+b" with [a, b] becomes "{0}+{1}".
         // The counter advances for every name, so a name that does not occur still uses up a
         // number.
         return variableNames.Aggregate(EscapeBraces(expression), (current, variableName) =>
            Regex.Replace(current, @"\b" + variableName + @"\b", $"{{{i++}}}"));
      }


      private static string EscapeBraces(string expression)
      {
         return BracesRegex.Replace(expression, @"$&$&");
      }
   }
}
