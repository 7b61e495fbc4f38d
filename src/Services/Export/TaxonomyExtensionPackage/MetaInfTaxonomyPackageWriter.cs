/*
 * Writes taxonomyPackage.xml in the 2016 taxonomy package format. It records the identifier, name,
 * description, version, publisher data and publication date, then one entry point whose document
 * is the extension schema under the identifier URI, listing the package language. The package name
 * comes from the naming service, given the entity name and year from the export settings. All
 * elements are written in the tp namespace, and the closing WriteEndElement calls must stay in
 * step with the start calls.
 */
using System;
using System.IO;
using EnsureThat;
using Services.Contracts.TaxonomyExtension;
using Services.Export.Contracts.Models;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class MetaInfTaxonomyPackageWriter : TaxonomyExtensionFileWriterBase, IMetaInfTaxonomyPackageWriter
    {
        private readonly ITaxonomyExtensionNamingService _taxonomyExtensionNamingService;

        public MetaInfTaxonomyPackageWriter(
            ExtensionPackageWriterContext context,
            ITaxonomyExtensionNamingService taxonomyExtensionNamingService) : base(context)
        {
            // A null naming service is rejected at construction rather than at first use.
            Ensure.That(taxonomyExtensionNamingService, nameof(taxonomyExtensionNamingService)).IsNotNull();
            _taxonomyExtensionNamingService = taxonomyExtensionNamingService;
        }

        public void WriteTaxonomyPackage(ExportSettings exportSettings)
        {
            var domain = new Uri(ExtensionNamespace);
            // The relative path xbrl/<year> is resolved against the namespace URI, so a namespace
            // path lacking a trailing slash loses its last segment. This identifier is also the
            // base of the entry point href.
            var taxonomyPackageIdentifier = new Uri(domain, Path.Combine("xbrl", exportSettings.Year)).AbsoluteUri;

            var taxonomyPackageName = _taxonomyExtensionNamingService.GetTaxonomyPackageName(exportSettings.EntityName, exportSettings.Year);

            Writer.WriteStartDocument();
            WriteTaxonomyPackageStartElement("taxonomyPackage");
            WriteNamespaceAttribute("tp", "http://xbrl.org/2016/taxonomy-package");
            WriteNamespaceAttribute("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            // The package metadata is declared as English regardless of the LanguageCode written
            // under languages.
            Writer.WriteAttributeString("xml", "lang", null, "en");
            Writer.WriteAttributeString("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance",
                "http://xbrl.org/2016/taxonomy-package" + " " + "http://www.xbrl.org/2016/taxonomy-package.xsd");

            WriteTaxonomyPackageElementWithValue("identifier", taxonomyPackageIdentifier);
            WriteTaxonomyPackageElementWithValue("name", taxonomyPackageName);
            WriteTaxonomyPackageElementWithValue("description", "Taxonomy for ESEF reporting");
            WriteTaxonomyPackageElementWithValue("version", "Final");
            WriteTaxonomyPackageElementWithValue("publisher", exportSettings.EntityName);
            WriteTaxonomyPackageElementWithValue("publisherURL", ExtensionNamespace);
            // Uses the exporting machine's local date, formatted as yyyy-MM-dd.
            WriteTaxonomyPackageElementWithValue("publicationDate", DateTime.Now.Date.ToString("yyyy-MM-dd"));

            WriteTaxonomyPackageStartElement("entryPoints");
            WriteTaxonomyPackageStartElement("entryPoint");
            WriteTaxonomyPackageElementWithValue("name", taxonomyPackageName + " Entry point");
            WriteTaxonomyPackageElementWithValue("description", taxonomyPackageName + " Entry point");
            WriteTaxonomyPackageStartElement("entryPointDocument");
            Writer.WriteAttributeString("href",
                new Uri(Path.Combine(taxonomyPackageIdentifier, exportSettings.ExtensionPackageFileNameBase + ".xsd")).AbsoluteUri);
            Writer.WriteEndElement();

            WriteTaxonomyPackageStartElement("languages");
            WriteTaxonomyPackageElementWithValue("language", LanguageCode);
            Writer.WriteEndElement();

            // These three calls close entryPoint, entryPoints and taxonomyPackage, in that order.
            Writer.WriteEndElement();
            Writer.WriteEndElement();
            Writer.WriteEndElement();
            Writer.WriteEndDocument();
        }

        protected override string GetEntryName(string path)
        {
            return Path.Combine(path, "taxonomyPackage.xml");
        }
        
        private void WriteTaxonomyPackageStartElement(string localName)
        {
            Writer.WriteStartElement("tp", localName, "http://xbrl.org/2016/taxonomy-package");
        }

        /// <summary>
        /// Writes a complete tp element holding one text value.
        /// </summary>
        private void WriteTaxonomyPackageElementWithValue(string localName, string value)
        {
            WriteTaxonomyPackageStartElement(localName);
            Writer.WriteValue(value);
            Writer.WriteEndElement();
        }
    }
}
