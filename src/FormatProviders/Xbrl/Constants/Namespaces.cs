/*
 * Holds the namespace URIs for XBRL output: the 2003 linkbase and instance schemas, XLink, the
 * reserved XML namespace and the xbrldi dimension namespace.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class Namespaces
    {
        public const string Link = "http://www.xbrl.org/2003/linkbase";
        public const string XLink = "http://www.w3.org/1999/xlink";
        public const string Xml = "http://www.w3.org/XML/1998/namespace";
        public const string Instance = "http://www.xbrl.org/2003/instance";
        public const string DomainItem = "http://xbrl.org/2006/xbrldi";
    }
}
