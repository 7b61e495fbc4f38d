/*
 * A tree node that describes a taxonomy or one of its entry points. It holds the node's file paths
 * keyed by language code, its format settings, several Option-valued statement flags and links to
 * its Parent and Children. The Get...Path methods choose one path from a dictionary using
 * LanguageCode and fall back to another entry when that language is missing.
 * TryFindTaxonomySelectorItemById searches the subtree level by level, and SetIsLicensed writes
 * the flag to every node below. Clone rebuilds the whole subtree with new Parent links and keeps
 * each UniqueId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data.Interfaces;
using TaxonomyData;
using SuccincT.Options;

namespace Data
{
    public sealed class TaxonomySelectorItem
    {
        public string Label { get; set; } = string.Empty;
        public List<TaxonomySelectorItem> Children { get; set; } = new List<TaxonomySelectorItem>();
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Only this class can replace this dictionary, which Clone does. Its keys alone make up
        /// AvailableLanguageCodes.
        /// </summary>
        public Dictionary<string, string> PresentationDataPath { get; private set; } = new Dictionary<string, string>();
        public Dictionary<string, string> DefinitionDataPath { get; set; } = new Dictionary<string, string>();
        public bool IsSelected { get; set; }
        public TaxonomySelectorItemType ItemType { get; set; }
        public string DisplayName { get; set; }
        public bool IsTaxonomy { get; set; }
        public string DocumentationPath { get; set; }
        public string TypesPath { get; set; }
        public string ExtensionPath { get; set; }
        public string SchemaReference { get; set; }
        public string SchemaName { get; set; }
        public TaxonomySelectorItem Parent { get; set; }
        public string LanguageCode { get; set; }

        public string ShortName { get; set; }

        public string AssemblyRef { get; set; }
        public XmlFormatSettings IXbrlFormatSettings { get; set; }
        public XmlFormatSettings XbrlFormatSettings { get; set; }
        public TransformationRuleMap TransformationRuleMap { get; set; }
        public int SubmittableTaxonomyEntriesPerDocument { get; set; }

        public bool IsDataPointModel { get; set; }
        /// <summary>
        /// Each new instance gets a fresh Guid string, but Clone copies it across, so a clone and
        /// its original share the same id.
        /// </summary>
        public string UniqueId { get; set; } = Guid.NewGuid().ToString();
        /// <summary>
        /// A new set is built on every read, and only from the presentation paths. Languages that
        /// appear only in the validation, calculation or definition dictionaries are not listed.
        /// </summary>
        public ISet<string> AvailableLanguageCodes => PresentationDataPath.Keys.ToHashSet();
        public bool IsLicensed { get; set; } = true;
        public bool IsDefaultTaxonomy { get; set; }
        public bool IsDefaultEntryPoint { get; set; }

        public string InlineXbrlSupportedVersion { get; set; }
        public bool IsTaxonomyExtensionSupported { get; set; }
        public bool IsEsefBasedTaxonomy { get; set; }
        public string EntryPointId { get; set; }
        public string CustomXbrlName { get; set; }
        public string DimensionDefaultMembersPath { get; set; }

        public Option<FileNamingConvention> FileNamingConvention { get; set; } = Option<FileNamingConvention>.None();

        public bool EntriesCompatible { get; set; } = true;
        public Dictionary<string, string> TableEntries { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, TableGroupInfo> TableGroupInfo { get; set; } = new Dictionary<string, TableGroupInfo>();

        public ICollection<IVariableScaleDefinition> VariableScales { get; set; } = new List<IVariableScaleDefinition>();

        public ICollection<Precision> Precisions { get; set; } = new List<Precision>();

        /// <summary>
        /// None means the flag was never given, while Some(false) is an explicit answer.
        /// HasPrimaryStatements only checks whether a value is present.
        /// </summary>
        public Option<bool> IsProfitOrLossFunction { get; set; } = Option<bool>.None();
        public Option<bool> IsStatementOfFinancialPositionCurrentNonCurrent { get; set; } = Option<bool>.None();
        public Option<bool> IsOtherComprehensiveIncomeNetOfTax { get; set; } = Option<bool>.None();
        public Option<bool> IsStatementOfCashFlowsDirect { get; set; } = Option<bool>.None();

        public Dictionary<string, string> ValidationPathsByLanguageCode { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> DpmValidationPathsByLanguageCode { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> FormulaLinkbaseValidationPathsByLanguageCode { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> CalculationPathsByLanguageCode { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// A dictionary of native schema namespace prefix names and the schema locations referenced by the taxonomy's entry point(s)
        /// </summary>
        public Dictionary<string, string> UsedSchemaLocationsByPrefix { get; set; } = new Dictionary<string, string>();

        public List<EntityScheme> Schemes { get; set; } = new List<EntityScheme>();

        public string Code { get; set; } = string.Empty;

        public List<AutomaticInclude> AutomaticIncludes { get; set; } = new List<AutomaticInclude>();

        /// <summary>
        /// For example, with {"en": "p-en.xml", "de": "p-de.xml"} and LanguageCode "en" this
        /// returns "p-en.xml". With LanguageCode "fr" it returns whichever value the dictionary
        /// enumerates first. With an empty dictionary it returns null.
        /// </summary>
        public string GetPresentationPath()
        {
            return GetPathForLanguage(PresentationDataPath, LanguageCode);
        }
        
        public string GetDefinitionPath()
        {
            return GetPathForLanguage(DefinitionDataPath, LanguageCode);
        }

        public string GetValidationPath()
        {
            return GetPathForLanguage(ValidationPathsByLanguageCode, LanguageCode);
        }

        public string GetDpmValidationPath()
        {
            return GetPathForLanguage(DpmValidationPathsByLanguageCode, LanguageCode);
        }

        public string GetFormulaLinkbaseValidationPath()
        {
            return GetPathForLanguage(FormulaLinkbaseValidationPathsByLanguageCode, LanguageCode);
        }

        public string GetCalculationPath()
        {
            return GetPathForLanguage(CalculationPathsByLanguageCode, LanguageCode);
        }

        /// <summary>
        /// Starts the breadth-first search with this node as the only item on the first level. A
        /// null "not found" result is turned into an Option.
        /// </summary>
        public Option<TaxonomySelectorItem> TryFindTaxonomySelectorItemById(string id)
        {
            return TryFindTaxonomySelectorItem(new[] {this}, id).ToOption();
        }

        /// <summary>
        /// Only these four values identify the taxonomy. Paths, flags and children are not carried
        /// over.
        /// </summary>
        public ITaxonomyIdentifier GetTaxonomyIdentifier()
        {
            var taxonomyIdentifier = new TaxonomyIdentifier
            {
                UniqueId = UniqueId,
                LanguageCode = LanguageCode,
                SchemaReference = SchemaReference,
                CustomXbrlName = CustomXbrlName
            };

            return taxonomyIdentifier;
        }

        /// <summary>
        /// Applies the flag to this node and to every descendant, not only to this node.
        /// </summary>
        public void SetIsLicensed(bool isLicensed)
        {
            SetIsLicensed(this, isLicensed);
        }

        /// <summary>
        /// For example, a TaxonomyItem with version "1.1" or null gives true, a TaxonomyItem with
        /// "1.0" gives false, and any other ItemType gives false. The check is an exact string
        /// comparison.
        /// </summary>
        public bool DoesSupportInlineXbrlAboveThanFirstVersion =>
            ItemType == TaxonomySelectorItemType.TaxonomyItem &&
            InlineXbrlSupportedVersion != "1.0";

        /// <summary>
        /// Every child must have at least one of the four flags set. A node with no children
        /// returns true, because All over an empty list is true.
        /// </summary>
        public bool HasPrimaryStatements()
        {
            return Children.All(x => x.IsProfitOrLossFunction.HasValue ||
                                     x.IsStatementOfFinancialPositionCurrentNonCurrent.HasValue ||
                                     x.IsOtherComprehensiveIncomeNetOfTax.HasValue ||
                                     x.IsStatementOfCashFlowsDirect.HasValue);
        }

        /// <summary>
        /// The path dictionaries and TableEntries/TableGroupInfo go through their Clone extension,
        /// and the format settings and rule map are cloned only when non-null. Schemes and
        /// AutomaticIncludes are shared by reference. VariableScales and Precisions get new lists
        /// that hold the same elements. ShortName and AssemblyRef are not assigned, and any
        /// property not listed here keeps its default in the copy.
        /// </summary>
        public TaxonomySelectorItem Clone(TaxonomySelectorItem parentTaxonomySelectorItem)
        {
            var clonedNode = new TaxonomySelectorItem
                             {
                                 StartDate = StartDate,
                                 EndDate = EndDate,
                                 DefinitionDataPath = (Dictionary<string, string>) DefinitionDataPath.Clone(),
                                 DisplayName = DisplayName,
                                 DocumentationPath = DocumentationPath,
                                 ItemType = ItemType,
                                 LanguageCode = LanguageCode,
                                 PresentationDataPath = (Dictionary<string, string>) PresentationDataPath.Clone(),
                                 SchemaName = SchemaName,
                                 SchemaReference = SchemaReference,
                                 TypesPath = TypesPath,
                                 UniqueId = UniqueId,
                                 Label = Label,
                                 Code = Code,
                                 EntryPointId = EntryPointId,
                                 CustomXbrlName = CustomXbrlName,
                                 IsOtherComprehensiveIncomeNetOfTax = IsOtherComprehensiveIncomeNetOfTax,
                                 IsStatementOfCashFlowsDirect = IsStatementOfCashFlowsDirect,
                                 IsStatementOfFinancialPositionCurrentNonCurrent = IsStatementOfFinancialPositionCurrentNonCurrent,
                                 IsProfitOrLossFunction = IsProfitOrLossFunction,
                                 IsTaxonomy = IsTaxonomy,
                                 IsDataPointModel = IsDataPointModel,
                                 Schemes = Schemes,
                                 AutomaticIncludes = AutomaticIncludes,
                                 Parent = parentTaxonomySelectorItem,
                                 ExtensionPath = ExtensionPath,
                                 ValidationPathsByLanguageCode = (Dictionary<string, string>) ValidationPathsByLanguageCode.Clone(),
                                 DpmValidationPathsByLanguageCode = (Dictionary<string, string>) DpmValidationPathsByLanguageCode.Clone(),
                                 FormulaLinkbaseValidationPathsByLanguageCode = (Dictionary<string, string>) FormulaLinkbaseValidationPathsByLanguageCode.Clone(),
                                 CalculationPathsByLanguageCode = (Dictionary<string, string>) CalculationPathsByLanguageCode.Clone(),
                                 UsedSchemaLocationsByPrefix = (Dictionary<string, string>) UsedSchemaLocationsByPrefix.Clone(),
                                 IsLicensed = IsLicensed,
                                 XbrlFormatSettings = (XmlFormatSettings) XbrlFormatSettings?.Clone(),
                                 IXbrlFormatSettings = (XmlFormatSettings) IXbrlFormatSettings?.Clone(),
                                 TransformationRuleMap = (TransformationRuleMap) this.TransformationRuleMap?.Clone(),
                                 FileNamingConvention = FileNamingConvention,
                                 SubmittableTaxonomyEntriesPerDocument = SubmittableTaxonomyEntriesPerDocument,
                                 EntriesCompatible = EntriesCompatible,
                                 TableEntries = (Dictionary<string, string>) TableEntries.Clone(),
                                 TableGroupInfo = (Dictionary<string, TableGroupInfo>) this.TableGroupInfo.Clone(),
                                 IsDefaultTaxonomy = IsDefaultTaxonomy,
                                 IsDefaultEntryPoint = IsDefaultEntryPoint,
                                 InlineXbrlSupportedVersion = InlineXbrlSupportedVersion,
                                 IsTaxonomyExtensionSupported = IsTaxonomyExtensionSupported,
                                 IsEsefBasedTaxonomy = IsEsefBasedTaxonomy,
                                 IsSelected = IsSelected,
                                 VariableScales = VariableScales.ToList(),
                                 Precisions = Precisions.ToList(),
                                 DimensionDefaultMembersPath = DimensionDefaultMembersPath
                             };

            // Children are cloned after the new node exists, so each cloned child's Parent can
            // point at the new node rather than at the original.
            clonedNode.Children = Children.Select(c => c.Clone(clonedNode)).ToList();
            return clonedNode;
        }

        /// <summary>
        /// TryGetValue on the Dictionary instances passed here needs a non-null languageCode. When
        /// the key is absent, the fallback depends on the dictionary's enumeration order.
        /// </summary>
        private static string GetPathForLanguage(IDictionary<string, string> pathsByLanguage, string languageCode)
        {
            return pathsByLanguage.TryGetValue(languageCode, out var languagePath)
                       ? languagePath
                       : pathsByLanguage.Values.FirstOrDefault();
        }
        
        /// <summary>
        /// Compares every item on the current level first, then flattens all of their children into
        /// the next level and recurses. For example, with root R, children A and B, and X under A,
        /// searching "X" checks [R], then [A, B], then [X]. When ids are duplicated, the shallowest
        /// match in order wins. The search returns null once a level has no children.
        /// </summary>
        private static TaxonomySelectorItem TryFindTaxonomySelectorItem(IReadOnlyCollection<TaxonomySelectorItem> taxonomySelectorItems,
                                                                        string id)
        {
            foreach (var taxonomySelectorItem in taxonomySelectorItems)
            {
                if (taxonomySelectorItem.UniqueId == id) return taxonomySelectorItem;
            }

            var childTaxonomySelectorItems = taxonomySelectorItems.SelectMany(tsi => tsi.Children).ToReadOnly();

            if (!childTaxonomySelectorItems.Any()) return null;

            return TryFindTaxonomySelectorItem(childTaxonomySelectorItems, id);
        }

        /// <summary>
        /// Depth-first recursion, so the whole subtree ends up with the same value.
        /// </summary>
        private static void SetIsLicensed(TaxonomySelectorItem taxonomySelectorItem, bool isLicensed)
        {
            taxonomySelectorItem.IsLicensed = isLicensed;

            foreach (var taxonomySelectorSubItem in taxonomySelectorItem.Children)
            {
                SetIsLicensed(taxonomySelectorSubItem, isLicensed);
            }
        }
    }
}
