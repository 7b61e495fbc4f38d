/*
 * Writes xbrldi:explicitMember and xbrldi:typedMember elements for dimension references. An
 * explicit member consists of the dimension attribute plus the member QName as text. A typed
 * member is rebuilt as an XElement from the document's typed domain item tree. That element is
 * serialised without formatting and written raw inside typedMember, so its markup is not escaped.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
    internal sealed class DomainMemberExporter : IDomainMemberExporter
    {
        public void ExportInlineXbrlExplicitDomainMember(IHtmlWriter writer, Data.ExplicitDomainMemberReference explicitDomainMemberReference)
        {
            writer.StartTag("xbrldi", "explicitMember", "http://xbrl.org/2006/xbrldi");
            writer.AddAttribute("dimension", explicitDomainMemberReference.Dimension);
            // Written through WriteValue, so a prefixed member such as "ns:Member" adds "ns" to
            // the writer's prefix set.
            writer.WriteValue(explicitDomainMemberReference.Member);
            writer.EndTag();
        }

        public void ExportInlineXbrlTypedDomainMember(IHtmlWriter writer, Data.IRatDocument document, Data.TypedDomainMemberReference typedDomainMemberReference)
        {
            var typedDomainItem = document.TypedDomainItems.Find(typedDomainMemberReference.TypedReferenceObjectId);
            writer.StartTag("xbrldi", "typedMember", "http://xbrl.org/2006/xbrldi");
            writer.AddAttribute("dimension", typedDomainMemberReference.Dimension);
            // DisableFormatting keeps the fragment free of added indentation and line breaks in
            // the raw output.
            writer.WriteRawValue(GetTypedDomainItemElement(document, typedDomainItem).ToString(SaveOptions.DisableFormatting));
            writer.EndTag();
        }

        private static XElement GetTypedDomainItemElement(Data.IRatDocument document, Data.ITypedDomainItem typedDomainItem)
        {
            (var foundNamespace, var elementName) = GetElementName(document, typedDomainItem);

            // Each element declares its own alias with an xmlns attribute, so the fragment carries
            // its namespaces even when written raw. Nested elements repeat the declaration.
            var typedDomainItemElement = new XElement(GetXName(foundNamespace.Uri, elementName), new XAttribute(XNamespace.Xmlns + foundNamespace.Alias, foundNamespace.Uri));
            // A leaf takes ElementValue as its text. An item with children gets only its child
            // elements, built recursively, and its own ElementValue is not written.
            if (!typedDomainItem.Items.Any())
            {
                typedDomainItemElement.Value = typedDomainItem.ElementValue;
            }
            else
            {
                foreach (var childDomainItem in typedDomainItem.Items)
                {
                    typedDomainItemElement.Add(GetTypedDomainItemElement(document, childDomainItem));
                }
            }
            return typedDomainItemElement;
        }

        private static (TaxonomyData.NamespaceReference, string) GetElementName(Data.IRatDocument document, Data.ITypedDomainItem typedDomainItem)
        {
            // Expects "alias:name"; for "ns:Amount" the alias is "ns" and the name is "Amount". A
            // name without a colon has no second part, so indexing it throws. First throws if no
            // document namespace has the alias.
            var elementNameParts = typedDomainItem.ElementName.Split(':');
            var namespaceAlias = elementNameParts[0];
            var foundNamespace = document.XmlNamespaces.First(n => n.Alias == namespaceAlias);
            var elementName = elementNameParts[1];
            return (foundNamespace, elementName);
        }

        private static string GetXName(string ns, string element)
        {
            // Builds "{uri}name", which converts to an XName in that namespace.
            return "{" + ns + "}" + element;
        }
    }
}
