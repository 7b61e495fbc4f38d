/*
 * Holds XML namespace prefixes; Link, XLink and Xml share names with the URIs in Namespaces.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class Prefixes
    {
        public const string Link = "link";
        public const string XLink = "xlink";
        public const string Xml = "xml";
        public const string Ix = "ix";
        public const string Xmlns = "xmlns";
    }
}
