/*
 * Writes the package catalog.xml with one rewriteURI rule that maps URIs under the extension
 * namespace's /xbrl/ path to a relative folder named after the namespace host.
 */
using System;
using System.IO;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class MetaInfCatalogWriter : TaxonomyExtensionFileWriterBase, IMetaInfCatalogWriter
    {
        public MetaInfCatalogWriter(ExtensionPackageWriterContext context) : base(context)
        {
        }

        public void WriteCatalog()
        {
            var domain = new Uri(ExtensionNamespace).Host;
            Writer.WriteStartDocument();
            Writer.WriteStartElement("catalog", "urn:oasis:names:tc:entity:xmlns:xml:catalog");
            Writer.WriteStartElement("rewriteURI");
            Writer.WriteAttributeString("rewritePrefix", "../" + domain + "/xbrl/");
            Writer.WriteAttributeString("uriStartString", ExtensionNamespace + "/xbrl/");
            Writer.WriteEndElement();
            Writer.WriteEndElement();
            Writer.WriteEndDocument();
        }

        protected override string GetEntryName(string path)
        {
            return Path.Combine(path, "catalog.xml");
        }
    }
}
