/*
 * Extension methods that supply fixed namespace prefix and URI pairs for linkbase elements and for
 * XLink and xml attributes, so callers pass only a local name and value.
 */
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
namespace FormatProviders.Xbrl.Extensions
{
   internal static class HtmlWriterExtensions
   {
      public static void StartLinkTag(this IHtmlWriter writer, string name)
      {
         writer.StartTag("link", name, "http://www.xbrl.org/2003/linkbase");
      }

      public static void AddXLinkAttribute(this IHtmlWriter writer, string name, string value)
      {
         writer.AddAttribute("xlink", name, "http://www.w3.org/1999/xlink", value);
      }

      public static void AddXmlAttribute(this IHtmlWriter writer, string name, string value)
      {
         // The XML Namespaces standard reserves the xml prefix for this URI.
         writer.AddAttribute("xml", name, "http://www.w3.org/XML/1998/namespace", value);
      }
   }
}
