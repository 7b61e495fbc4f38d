using Data;
using Data.Interfaces;
using Services.CurrencySymbolService;
using System.Collections.Generic;
using System.Xml.Linq;
using TaxonomyData;

namespace Services.Interfaces
{
    /// <summary>
    /// XML serialization service interface, used for serializing and deserializing intermediate XML files
    /// </summary>
    public interface IXmlSerializationService
    {
        /// <summary>
        /// Loads a generated taxonomy hierarchy for the given export type.
        /// </summary>
        TaxonomyNode LoadGeneratedXml(ExportType exportType, string filePath);

        /// <summary>
        /// Loads a generated taxonomy hierarchy from a resource located relative to the named
        /// assembly.
        /// </summary>
        TaxonomyNode LoadGeneratedXml(string assemblyName, string filePath);

        /// <summary>
        /// Builds an XML document holding the chosen hierarchy of the taxonomy, shaped for the
        /// given export type.
        /// </summary>
        XDocument GetHierarchyXDocument(Taxonomy taxonomy, ExportableData hierarchyType, ExportType exportType);

        /// <summary>
        /// Loads a dimensional definition from a local file path.
        /// </summary>
        DimensionalDefinition LoadDefinitionXml(string filePath);

        IEnumerable<XbrlMeasure> LoadMeasures(string filePath);

        IEnumerable<XbrlCustomType> LoadCustomTypes(string filePath);

        /// <summary>
        /// Loads the list of countries from the given XML file.
        /// </summary>
        IEnumerable<Country> LoadCountries(string filePath);

        /// <summary>
        /// Loads validation entry points from a local file (i.e. from product share folder)  
        /// </summary>
        IEnumerable<ValidationEntryPoint> LoadValidations(string filePath);

        /// <summary>
        /// Loads validations from a file resource
        /// </summary>
        /// <param name="assemblyPath">Assembly location for the specified file</param>
        /// <param name="filePath">File path relative to the trunk for the specified file</param>
        /// <returns>Loaded validation cases</returns>
        IEnumerable<ValidationEntryPoint> LoadValidations(string assemblyPath, string filePath);

        /// <summary>
        /// Loads taxonomy configurations from a local file (i.e. from product share folder)  
        /// </summary>
        TaxonomySelectorItem LoadTaxonomyConfiguration(string filePath);

        /// <summary>
        /// Loads the typed domain definitions from a local file.
        /// </summary>
        IEnumerable<XbrlTypedDomainTypeDefinition> LoadTypedDomainDefinitions(string filePath);

        /// <summary>
        /// Overloads that take an assembly path resolve the file relative to that assembly instead
        /// of the local file system.
        /// </summary>
        DimensionalDefinition LoadDefinitionXml(string assemblyPath, string filePath);

        IEnumerable<XbrlTypedDomainTypeDefinition> LoadTypedDomainDefinitions(string assemblyPath, string filePath);

        IEnumerable<XbrlCustomType> LoadCustomTypes(string assemblyPath, string filePath);

        /// <summary>
        /// Loads the pairs of currency codes and symbols from an XML file.
        /// </summary>
        IEnumerable<CurrencySymbolPair> LoadCurrencySymbols(string filePath);

        /// <summary>
        /// Loads the transformation rule registry from an XML file.
        /// </summary>
        XbrlTransformationRuleRegistry LoadTransformationRuleRegistry(string filePath);

        /// <summary>
        /// Loads the layout of the single table whose entry ID matches tableEntryId.
        /// </summary>
        ITableLayoutDefinition LoadTableDefinition(string assemblyPath, string filePath, string tableEntryId);

        /// <summary>
        /// Loads the DPM validation rules from an assembly resource.
        /// </summary>
        IEnumerable<IDpmValidationRule> LoadDpmValidations(string assemblyPath, string filePath);

        /// <summary>
        /// Loads the default member of each dimension from an assembly resource.
        /// </summary>
        IReadOnlyCollection<DimensionDefaultMember> LoadDimensionDefaultMembers(string assemblyPath, string filePath);

        /// <summary>
        /// Returns the raw XML text of the resource without parsing it.
        /// </summary>
        string LoadXmlFileAsString(string assemblyPath, string filePath);
    }
}
