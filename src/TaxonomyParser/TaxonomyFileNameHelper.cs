/*
 * Builds an .xml file name from a file name's stem plus an optional hyphenated language code:
 * "labels.xsd" with "en" gives "labels-en.xml", and a blank code gives "labels.xml".
 */
using System.IO;

namespace TaxonomyParser
{
    public static class TaxonomyFileNameHelper
    {
        public static string GetXmlFileNameWithLanguageCode(string fileName, string languageCode)
        {
            var languageCodeWithHyphen = string.IsNullOrWhiteSpace(languageCode) ? string.Empty : "-" + languageCode;
            return Path.GetFileNameWithoutExtension(fileName) + languageCodeWithHyphen + ".xml";
        }
    }
}
