/*
 * XML name character classes: the XML Schema escapes \i and \c, each paired with a Replacement
 * string of explicit Unicode ranges. .NET's Regex does not accept those two escapes.
 */
namespace Common.Constants
{
    public static class RegexConstants
    {
        public const string FirstXmlNameCharacterClass = @"\i"; 
        public const string FirstXmlNameCharacterClassReplacement = ":A-Z_a-zÀ-ÖØ-öø-˿Ͱ-ͽͿ-\u1FFF\u200C-\u200D⁰-\u218FⰀ-\u2FEF、-\uD7FF豈-﷏ﷰ-\uFFFD";
        public const string NonFirstXmlNameCharacterClass = @"\c";
        public const string NonFirstXmlNameCharacterClassReplacement = "-.0-9:A-Z_a-z·À-ÖØ-öø-ͽͿ-\u1FFF\u200C-\u200D‿⁀⁰-\u218FⰀ-\u2FEF、-\uD7FF豈-﷏ﷰ-\uFFFD";
    }
}
