/*
 * Writes the appinfo part of the extension schema under a link root element. It emits linkbaseRef
 * entries for the presentation, calculation, definition and label linkbases, then a roleType for
 * every section the reported nodes belong to. A section gets an extra roleType for its calculation
 * subsection when the caller lists one, and an Anchoring roleType closes the list. File names
 * follow the '<base>_<postfix>.xml' pattern of the calculation and definition writers' entry
 * names, and the role URIs and ids line up with the role refs those writers emit.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using Data;
using TaxonomyData;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class SchemaAppInfoWriter : TaxonomyExtensionFileWriterBase
    {
        /// <summary>
        /// Maps file-name postfixes to linkbaseRef roles. The label entry is added per instance
        /// because its postfix depends on LanguageCode.
        /// </summary>
        private readonly IDictionary<string, string> _linkbaseRolesByPostfix = new Dictionary<string, string>
        {
            { "pre", "http://www.xbrl.org/2003/role/presentationLinkbaseRef" },
            { "cal", "http://www.xbrl.org/2003/role/calculationLinkbaseRef" },
            { "def", "http://www.xbrl.org/2003/role/definitionLinkbaseRef" }
        };

        public SchemaAppInfoWriter(ExtensionPackageWriterContext context) : base(context)
        {
            // LanguageCode 'de', for example, adds postfix 'lab-de', which gives the file
            // '<base>_lab-de.xml'.
            _linkbaseRolesByPostfix.Add("lab-" + LanguageCode, "http://www.xbrl.org/2003/role/labelLinkbaseRef");
        }

        public void Write(IRatDocument document, ISet<string> calculationSectionUris, IEnumerable<TaxonomyNode> reportedNodes)
        {
            WriteLinkStartElement("root");
            WriteNamespaceAttribute("xlink", "http://www.w3.org/1999/xlink");
            WriteSchemaDefaultPart(document, _linkbaseRolesByPostfix);

            // Distinct leaves one roleType per section even when many reported nodes share that
            // section.
            var sectionNodes = reportedNodes.Select(n => n.GetSectionNode()).Distinct();
            foreach (var sectionNode in sectionNodes)
            {
                // The roleType id is the second piece of the section name split at ':'.
                var sectionId = StringHelper.Split(sectionNode.Name, ":")[1];
                WriteSection(sectionNode.DisplayLabel, sectionNode.Id, sectionId);
                var subsectionNodeUri = sectionNode.Id.GetSubsectionUri();
                // The subsection role is declared only when the caller's set of calculation
                // section URIs contains it.
                if (calculationSectionUris.Contains(subsectionNodeUri)) 
                {
                    var sectionCode = sectionNode.GetSectionCode();
                    // The label gets 'a' after the section code, so '[210000] Balance' becomes
                    // '[210000a] Balance'. Replace changes every occurrence of the code in the
                    // label.
                    var calculationSectionDisplayLabel = sectionNode.DisplayLabel.Replace(sectionCode, $"{sectionCode}a");
                    WriteSection(calculationSectionDisplayLabel, subsectionNodeUri, sectionId + "_a");
                }
            }

            // Uses the same resolution as DefinitionLinkbaseWriter's anchoring URI, so this
            // roleType matches the role that the definition linkbase refers to. Its id 'Anchoring'
            // is the '#Anchoring' fragment used there.
            System.Uri.TryCreate(new System.Uri(ExtensionNamespace), AnchoringRelativeUri, out var resultUri);
            WriteSchemaRoleNodeStartElement(resultUri.AbsoluteUri, "Anchoring");
            WriteSchemaRoleDefinitionElement("Anchoring");
            // Unlike the section roles, Anchoring is used only on definitionLink.
            WriteSchemaRoleUsedOnElement("definitionLink");
            Writer.WriteEndElement();

            Writer.WriteEndElement();
        }

        protected override string GetEntryName(string path)
        {
            // Returns an empty name. Write starts no document, only a root element.
            return string.Empty;
        }

        private void WriteSchemaDefaultPart(IRatDocument document, IDictionary<string, string> linkbaseRolesByPostfix)
        {
            foreach (var postfix in linkbaseRolesByPostfix.Keys)
            {
                WriteLinkbaseRef(ExtensionPackageFileNameBase + "_" + postfix + ".xml", linkbaseRolesByPostfix[postfix]);
            }
            
            // For English no further refs are added. For any other language, the esef_cor label
            // linkbases in English and in LanguageCode are referenced as well.
            if(LanguageCode == "en")
                return;

            // First throws if the document declares no esef_cor namespace. That namespace's URI
            // becomes the label file name prefix.
            var esefCorNamespace = document.XmlNamespaces
                .First(ns => ns.Alias == "esef_cor");

            var esefCorSchemaFileName = esefCorNamespace.Uri;
            WriteLinkbaseRef($"{esefCorSchemaFileName}-lab-en.xml", "http://www.xbrl.org/2003/role/labelLinkbaseRef");
            WriteLinkbaseRef($"{esefCorSchemaFileName}-lab-{LanguageCode}.xml", "http://www.xbrl.org/2003/role/labelLinkbaseRef");
        }

        private void WriteLinkbaseRef(string href, string role)
        {
            WriteLinkStartElement("linkbaseRef");
            WriteXLinkAttributeString("type", "simple");
            WriteXLinkAttributeString("href", href);
            WriteXLinkAttributeString("role", role);
            WriteXLinkAttributeString("arcrole", "http://www.w3.org/1999/xlink/properties/linkbase");
            Writer.WriteEndElement();
        }

        private void WriteSection(string sectionDisplayLabel, string sectionUri, string sectionId)
        {
            WriteSchemaRoleNodeStartElement(sectionUri, sectionId);
            WriteSchemaRoleDefinitionElement(sectionDisplayLabel);
            WriteSchemaRoleUsedOnElement("presentationLink");
            WriteSchemaRoleUsedOnElement("calculationLink");
            WriteSchemaRoleUsedOnElement("definitionLink");
            Writer.WriteEndElement();
        }

        private void WriteSchemaRoleNodeStartElement(string roleUri, string id)
        {
            WriteLinkStartElement("roleType");
            Writer.WriteAttributeString("roleURI", roleUri);
            Writer.WriteAttributeString("id", id);
        }

        private void WriteSchemaRoleDefinitionElement(string definition)
        {
            WriteLinkStartElement("definition");
            Writer.WriteValue(definition);
            Writer.WriteEndElement();
        }
        
        private void WriteSchemaRoleUsedOnElement(string linkName)
        {
            WriteLinkStartElement("usedOn");
            Writer.WriteValue("link:" + linkName);
            Writer.WriteEndElement();
        }
    }
}
