/*
 * Names of the XML elements and attributes that describe a calculation hierarchy of sections and
 * calculations, for reading and writing with LINQ to XML. Most are XName values built by implicit
 * conversion from a string without a namespace; the two section attribute names are plain string
 * constants.
 */
namespace Calculations.Constants {
    using System.Xml.Linq;

// ReSharper disable InconsistentNaming

    public static class CalculationExtensionConstants {
        public static XName HierarchyElementName = "CalculationHierarchy";

        public static XName SectionElementName = "Section";
        public const string SectionIdAttrName = "Id";
        public const string SectionLabelAttrName = "Label";

        public static XName CalculationElementName = "Calculation";
        public static XName CalculationLabelAttrName = "Label";
        public static XName CalculationValueAttrName = "Value";
        public static XName CalculationSourceIdAttrName = "SourceId";
        public static XName CalculationWeightAttrName = "Weight";
        public static XName CalculationCoreSectionCode = "CoreSectionCode";
    }

// ReSharper restore InconsistentNaming
}
