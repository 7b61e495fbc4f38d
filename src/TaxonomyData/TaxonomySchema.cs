/*
 * Holds one loaded schema: its directory, file name, parsed XDocument and target namespace
 * reference.
 */
using System.Xml.Linq;
using SuccincT.Functional;

namespace TaxonomyData
{
    public class TaxonomySchema
    {
        public string AbsoluteDirectoryPath { get; set; }
        public string Filename { get; set; }
        public XDocument Document { get; set; }
        public NamespaceReference TargetNamespace { get; set; }
    }
}
