using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace TaxonomyData
{
    /// <summary>
    /// Holds the raw files of one loaded taxonomy, keyed as the comments below describe, plus the
    /// trees built from them.
    /// </summary>
    public class Taxonomy
    {
        #region properties
        // Path of root schema .xsd file. EIOPA_ED = "^Taxonomy and validation package/Main taxonomy/IE_templates/YourText/ER/IE_templates/ep_eiopa_ie_en.xsd$"
        public string TaxonomyRootSchemaPath { get; set; }

        public string TaxonomyFolderPath { get; set; }

        /// <summary>
        /// Path of the root schema .xsd file relative to the taxonomy folder.
        /// </summary>
        public string RootTaxonomyRelativePath { get; set; }

        /// <summary>
        /// Reference .xsd files (namespace, Uri).
        /// </summary>
        public Dictionary<string, TaxonomySchema> ReferenceDocuments { get; set; }

        /// <summary>
        /// Every collection is created empty in the constructor; the hierarchies and paths stay
        /// null until loaded.
        /// </summary>
        public List<NamespaceReference> ReferencedNamespaces { get; set; }

        /// <summary>
        /// Presentation file (file name, .xml XDocument).
        /// </summary>
        public Dictionary<string, XDocument> PresentationLinkBase { get; set; }

        /// <summary>
        /// Calculation file (file name, .xml XDocument).
        /// </summary>
        public Dictionary<string, XDocument> CalculationLinkBase { get; set; }

        /// <summary>
        /// Definition file (file name, .xml XDocument).
        /// </summary>
        public Dictionary<string, XDocument> DefinitionLinkBase { get; set; }

        /// <summary>
        /// Reference file (file name, .xml XDocument).
        /// </summary>
        public Dictionary<string, XDocument> ReferenceLinkBase { get; set; }

        /// <summary>
        /// Label file (file name, .xml XDocument).
        /// </summary>
        public Dictionary<string, XDocument> LabelLinkBase { get; set; }

        public Dictionary<string, string> LabelsResource { get; set; }

        public Dictionary<string, XElement> RawElementsByFile { get; set; }

        public Dictionary<string, XElement> RawRoleTypesByFile { get; set; }

        /// <summary>
        /// Top node of the .xml presentation taxonomy file. 
        /// </summary>
        public TaxonomyNode PresentationHierarchy { get; set; }

        /// <summary>
        /// Top node of the .xml definition taxonomy file. 
        /// </summary>
        public TaxonomyNode DefinitionHierarchy { get; set; }

        /// <summary>
        /// en, de, ... 
        /// </summary>
        public string LabelLanguage { get; set; }

        public Dictionary<string, XbrlCustomType> Types { get; set; }
        #endregion

        public Taxonomy()
        {
            this.ReferenceDocuments = new Dictionary<string, TaxonomySchema>();
            this.ReferencedNamespaces = new List<NamespaceReference>();

            this.PresentationLinkBase = new Dictionary<string, XDocument>();
            this.CalculationLinkBase = new Dictionary<string, XDocument>();
            this.DefinitionLinkBase = new Dictionary<string, XDocument>();
            this.ReferenceLinkBase = new Dictionary<string, XDocument>();
            this.LabelLinkBase = new Dictionary<string, XDocument>();

            this.LabelsResource = new Dictionary<string, string>();
            this.RawElementsByFile = new Dictionary<string, XElement>();
            this.RawRoleTypesByFile = new Dictionary<string, XElement>();

            this.Types = new Dictionary<string, XbrlCustomType>();

            // Default label language when none is chosen.
            this.LabelLanguage = "en";
        }
    }
}
