/*
 * Writes the XBRL label linkbase for an extension package, holding one label per extension concept
 * in the chosen language. Write takes the manually created taxonomy nodes, deduplicated by name,
 * then the extension domains, dimensions and hypercubes. For each one it emits a locator, a label
 * resource and a concept-label arc, all built with the helpers of the base writer.
 */
using System.Collections.Generic;
using System.IO;
using MoreLinq;
using System.Linq;
using TaxonomyData;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class LabelLinkbaseWriter : TaxonomyExtensionFileWriterBase, ILabelLinkbaseWriter
    {
        /// <summary>
        /// When true, LabelInEnglish is written instead of DisplayLabel for every node.
        /// </summary>
        private readonly bool _shouldUseEnglishLabel;

        public LabelLinkbaseWriter(ExtensionPackageWriterContext context, string languageCode, bool shouldUseEnglishLabel)
        : this(context, shouldUseEnglishLabel)
        {
            // Chaining runs the base constructor first, and it sets LanguageCode from the
            // taxonomy. This assignment overrides it, and both the file name and the xml:lang
            // attribute use it.
            LanguageCode = languageCode;
        }

        public LabelLinkbaseWriter(ExtensionPackageWriterContext context, bool shouldUseEnglishLabel)
            : base(context)
        {
            _shouldUseEnglishLabel = shouldUseEnglishLabel;
        }

        public void Write(IEnumerable<TaxonomyNode> taxonomyNodes, IEnumerable<DefinitionNode> extensionDomains, IEnumerable<DefinitionNode> extensionDimensions, IEnumerable<DefinitionNode> extensionHypercubes)
        {
            WriteLinkRoleStartElement("labelLink", "http://www.xbrl.org/2003/role/link");
            // Only manually created taxonomy nodes are extension concepts that need labels here.
            WriteTaxonomyNodeLabels(taxonomyNodes.Where(n => n.IsManuallyCreated));

            WriteDefinitionNodeLabels(extensionDomains);
            WriteDefinitionNodeLabels(extensionDimensions);
            WriteDefinitionNodeLabels(extensionHypercubes);
        }

        protected override string GetEntryName(string path) => Path.Combine(path, $"{ExtensionPackageFileNameBase}_lab-{LanguageCode}.xml");

        private void WriteTaxonomyNodeLabels(IEnumerable<TaxonomyNode> extensionTaxonomyNodes)
        {
            // DistinctBy keeps the first node for each name, so a concept reported in several
            // places gets one label. Definition nodes below are not deduplicated.
            foreach (var tn in extensionTaxonomyNodes.DistinctBy(tn => tn.Name))
            {
                var labelToWrite = _shouldUseEnglishLabel ? tn.LabelInEnglish : tn.DisplayLabel;
                WriteLabelNode(tn.Name, tn.Id, labelToWrite);
            }
        }

        private void WriteDefinitionNodeLabels(IEnumerable<DefinitionNode> definitionNodes)
        {
            foreach (var dn in definitionNodes)
            {
                var labelToWrite = _shouldUseEnglishLabel ? dn.LabelInEnglish : dn.DisplayLabel;
                WriteLabelNode(dn.Name, dn.Id, labelToWrite);
            }
        }

        /// <summary>
        /// For "ext:Revenue" this writes a locator labelled "Revenue", a label with id
        /// "label_Revenue" and an arc from "Revenue" to "label_Revenue". The arc has no order
        /// attribute, because shouldWriteOrder is false.
        /// </summary>
        private void WriteLabelNode(string name, string id, string label)
        {
            WriteLocatorElement(name, string.Empty, id);
            var labelId = WriteLabelElement(name, label);
            WriteArcElement("http://www.xbrl.org/2003/arcrole/concept-label", name, labelId, string.Empty, string.Empty, -1, false);
        }

        private string WriteLabelElement(string taxonomyNodeName, string taxonomyNodeLabel)
        {
            // The name must contain a colon; the id is built from the local part after the prefix.
            var labelId = "label_" + taxonomyNodeName.Split(':')[1];
            WriteLinkStartElement("label");
            WriteXLinkAttributeString("type", "resource");
            WriteXLinkAttributeString("label", labelId);
            WriteXLinkAttributeString("role", "http://www.xbrl.org/2003/role/label");
            Writer.WriteAttributeString("xml", "lang", null, LanguageCode);
            Writer.WriteAttributeString("id", labelId);
            Writer.WriteValue(taxonomyNodeLabel);
            Writer.WriteEndElement();
            return labelId;
        }
    }
}
