/*
 * Derives a subsection URI by appending "a" to the first run of three to six digits in a section
 * URI.
 */
using System.Text.RegularExpressions;

namespace Common.Helpers
{
   public static class TaxonomyExtensionPackageHelper
   {
      private static readonly Regex SectionNumberRegex =
         new Regex(@"\d{3,6}", RegexOptions.Compiled);


      public static string GetSubsectionUri(this string sectionUri)
      {
         // Example: "s210000.xsd" gives the number "210000" and becomes "s210000a.xsd". Replace
         // changes every occurrence of the number. If no such digits exist, the match is empty and
         // Replace throws.
         var sectionNumber = SectionNumberRegex.Match(sectionUri).Value;
         var subsectionNumber = sectionNumber + "a";
         return sectionUri.Replace(sectionNumber, subsectionNumber);
      }
   }
}
