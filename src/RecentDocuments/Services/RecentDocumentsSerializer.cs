/*
 * Converts recent documents to and from XML shaped as RecentDocuments/Document with FileName and
 * Location children. The store uses this XML to save the list in application settings and to load
 * it again.
 */
using EnsureThat;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Extensions;
using RecentDocuments.Models;

namespace RecentDocuments.Services
{
    internal sealed class RecentDocumentsSerializer : IRecentDocumentsSerializer
    {
        public string SerializeToXml(IEnumerable<RecentDocument> recentDocuments)
        {
            Ensure.That(recentDocuments, nameof(recentDocuments)).IsNotNull();            

            var doc = new XDocument();

            var documents = new XElement("RecentDocuments");

            foreach (var document in recentDocuments)
            {
                var documentXml = new XElement("Document");
                // Only the last path segment is written, so a FileName of "C:\docs\a.txt" is
                // stored as "a.txt"; the location is written unchanged.
                var fileNameXml = new XElement("FileName") { Value = Path.GetFileName(document.FileName) };
                var locationXml = new XElement("Location") { Value = document.Location };
                
                documentXml.Add(fileNameXml);
                documentXml.Add(locationXml);
                
                documents.Add(documentXml);
            }

            doc.Add(documents);
            
            return doc.ToString();
        }

        public IReadOnlyCollection<RecentDocument> DeserializeFromXml(string xml)
        {
            Ensure.That(xml, nameof(xml)).IsNotNullOrWhiteSpace();
            
            // Every child of the root is read as a document, whatever its element name. A missing
            // FileName or Location element yields null, which the RecentDocument constructor
            // rejects, so one malformed entry fails the whole load.
            return
                XDocument.Parse(xml).Root?.Elements().Select(xe => new
                {
                    xe, 
                    fileName = xe.Element("FileName")?.Value
                }).Select(p => new
                {
                    p,
                    location = p.xe.Element("Location")?.Value
                }).Select(p => new RecentDocument(p.p.fileName, p.location)).ToReadOnly();
        }
    }
}
