using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Data;
using Data.Helpers;
using Data.Interfaces;
using Services.CurrencySymbolService;
using TaxonomyData;
using TaxonomyData.Extensions;
using TaxonomyData.Helpers;
using static System.IO.Stream;

namespace Services
{
    // Helper class that handles data serialization.
    public interface IXmlSerializer
    {
        /// <summary>
        /// Returns built XDocument form Taxonomy including generation of extensibility hierarchies depending on export data type parameter.
        /// Note: (DefaultXDocument calls this one).
        /// </summary>
        XDocument GetExportDataXDocument(Taxonomy taxonomy, ExportableData hierarchyType, ExportType exportType);

        /// <summary>
        /// The flag lets the definition hierarchy stand in for the presentation hierarchy.
        /// </summary>
        XDocument GetExportDataXDocument(Taxonomy taxonomy, ExportableData hierarchyType, ExportType exportType,
            bool useDefinitionAsPresentationHierarchy);

        IEnumerable<Country> LoadCountriesXml(string filePath);

        IEnumerable<CurrencySymbolPair> LoadCurrencySymbols(string filePath);

        IEnumerable<XbrlCustomType> LoadCustomTypes(string filePath);

        /// <summary>
        /// This overload reads from a stream, and the one above reads from a file path.
        /// </summary>
        IEnumerable<XbrlCustomType> LoadCustomTypes(Stream stream);

        /// <summary>
        /// Loads the Dimension definitions file and converts it into a Readonly dictionary.
        /// Note: also checks for duplicates and throws if it finds one.
        /// </summary>
        DimensionalDefinition LoadDimensionDefinitionXml(string filePath);

        /// <summary>
        /// Stream overload, and it also throws on duplicate definitions.
        /// </summary>
        DimensionalDefinition LoadDimensionDefinitionXml(Stream stream);

        IEnumerable<IDpmValidationRule> LoadDpmValidationsXml(Stream stream);

        /// <summary>
        ///     Loads the available validations xml list.
        /// </summary>
        IEnumerable<ValidationEntryPoint> LoadValidationsXml(string filePath);

        /// <summary>
        /// Stream overload of the validation list loader.
        /// </summary>
        IEnumerable<ValidationEntryPoint> LoadValidationsXml(Stream stream);

        /// <summary>
        /// The export type decides how the generated XML is read back into taxonomy nodes.
        /// </summary>
        TaxonomyNode LoadGeneratedXml(ExportType exportType, string filePath);

        TaxonomyNode LoadGeneratedXml(ExportType exportType, Stream stream);

        IEnumerable<XbrlMeasure> LoadMeasures(string filePath);

        TaxonomySelectorItem LoadTaxonomyConfiguration(string filePath);

        XbrlTransformationRuleRegistry LoadTransformationRuleRegistry(string filePath);

        /// <summary>
        /// Loads the typed domain definitions xml and builds a readonly list.
        /// Note: also checks for duplicates and throws if it finds one.
        /// </summary>
        IEnumerable<XbrlTypedDomainTypeDefinition> LoadTypedDomainDefinitionsXml(string filePath);

        /// <summary>
        /// Stream overload, and it also throws on duplicate definitions.
        /// </summary>
        IEnumerable<XbrlTypedDomainTypeDefinition> LoadTypedDomainDefinitionsXml(Stream stream);

        /// <summary>
        /// Returns new <see cref="TaxonomyNode"/> created from the <c>node</c>.
        /// </summary>
        TaxonomyNode GetTaxonomyNodeFromXElement(XElement node, ExportType exportType, bool withChildren = true);

        /// <summary>
        /// Returns <see cref="XElement"/> created from the <c>taxonomyNode</c>.
        /// </summary>
        /// <param name="taxonomyNode">The taxonomy node to turn into an XElement</param>
        /// <param name="isRootNode">Set to true to inherit <c>LabelTypes</c> and <c>PeriodType</c> for all children</param>
        /// <param name="exportType">The export type to generate the XElement</param>
        /// <param name="shouldConvertChildren">Set to true to convert all children of the <c>taxonomyNode</c>. 
        /// Set to false and use <c>ConvertTaxonomyHierarchyToXElement</c> instead for less duplication</param>
        XElement GetXElementFromTaxonomyNode(TaxonomyNode taxonomyNode, bool isRootNode, ExportType exportType, bool shouldConvertChildren);
    }
}
