/*
 * Builds the selector node for one taxonomy entry point under an already converted group node. The
 * node inherits its package location and data point model flag from the parent, and takes the
 * parent's schema reference when it has none of its own. The method then composes a display name,
 * parses the optional dates and flags, and copies the per-language path lists into the node's
 * dictionaries. Only data point model items also receive table entries and table group info, which
 * the private Convert overloads build.
 */
using System;
using System.Linq;
using System.Globalization;
using Data;
using Services.Serialization.TaxonomyLoading.Tax;
using Common.Extensions;
using TaxonomyData;
using AutomaticInclude = Services.Serialization.TaxonomyLoading.Tax.AutomaticInclude;
using TableGroupInfo = Data.TableGroupInfo;
using TableGroup = Data.TableGroup;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class TaxonomyItemConverter : TaxonomyNodeConverterBase, ITaxonomyItemConverter
    {
        public TaxonomySelectorItem Convert(TaxonomyItem taxonomyItem, TaxonomySelectorItem parentItem)
        {
            var taxonomyItemNode = CreateTaxonomySelectorItem(taxonomyItem, parentItem);
            taxonomyItemNode.ItemType = TaxonomySelectorItemType.TaxonomyItem;
            taxonomyItemNode.IsTaxonomy = true;
            taxonomyItemNode.DocumentationPath = taxonomyItem.ReleaseNotes ?? string.Empty;
            taxonomyItemNode.TypesPath = taxonomyItem.Types ?? string.Empty;
            taxonomyItemNode.AutomaticIncludes = GetAutomaticIncludes(taxonomyItem);
            taxonomyItemNode.Parent = parentItem;
            // An item without its own SchemaRef falls back to the group's reference, which the
            // group converter sets to an empty string when the group has none.
            taxonomyItemNode.SchemaReference = taxonomyItem.SchemaRef ?? parentItem.SchemaReference;
            // The item's files are read from the package its group came from.
            taxonomyItemNode.AssemblyRef = parentItem.AssemblyRef;
            taxonomyItemNode.IsDataPointModel = parentItem.IsDataPointModel;
            taxonomyItemNode.IsDefaultEntryPoint = taxonomyItem.IsDefault;
            
            // The display name prefers short names, for example parent short name "UK" and item
            // label "Accounts" gives "UK - Accounts". The first part comes from the parent group
            // node and the second from this node.
            var groupName = string.IsNullOrWhiteSpace(parentItem.ShortName)
                ? parentItem.Label
                : parentItem.ShortName;

            var itemName = string.IsNullOrWhiteSpace(taxonomyItemNode.ShortName)
                ? taxonomyItemNode.Label
                : taxonomyItemNode.ShortName;

            taxonomyItemNode.DisplayName = groupName + " - " + itemName;

            // Dates are assigned only when present, so a missing date leaves the node's existing
            // value unchanged. A present but malformed date makes DateTime.Parse throw.
            if (taxonomyItem.StartDate != null)
            {
                taxonomyItemNode.StartDate = ParseDate(taxonomyItem.StartDate);
            }

            if (taxonomyItem.EndDate != null)
            {
                taxonomyItemNode.EndDate = ParseDate(taxonomyItem.EndDate);
            }

            // The entry point id is lower-cased with the current culture, and a missing id becomes
            // an empty string.
            taxonomyItemNode.EntryPointId = (taxonomyItem.EntryPointId?.ToLower() ?? string.Empty);
            taxonomyItemNode.CustomXbrlName = taxonomyItem.CustomXbrlName ?? string.Empty;
            taxonomyItemNode.IsOtherComprehensiveIncomeNetOfTax = OptionExtensions.TryParseBool(taxonomyItem.IsOtherComprehensiveIncomeNetOfTax);
            taxonomyItemNode.IsProfitOrLossFunction = OptionExtensions.TryParseBool(taxonomyItem.IsProfitOrLossFunction);
            taxonomyItemNode.IsStatementOfFinancialPositionCurrentNonCurrent = OptionExtensions.TryParseBool(taxonomyItem.IsStatementOfFinancialPositionCurrentNonCurrent);
            taxonomyItemNode.IsStatementOfCashFlowsDirect = OptionExtensions.TryParseBool(taxonomyItem.IsStatementOfCashFlowsDirect);
            
            // Entries with empty values are skipped in this and the following dictionaries except
            // presentations. Dictionary.Add throws if two kept entries share a language code.
            foreach (var validation in taxonomyItem.Validations.Where(v => !string.IsNullOrEmpty(v.Value)))
            {
                taxonomyItemNode.ValidationPathsByLanguageCode.Add(validation.LanguageCode, validation.Value);
            }

            foreach (var dpmValidation in taxonomyItem.DpmValidations.Where(v => !string.IsNullOrEmpty(v.Value)))
            {
                taxonomyItemNode.DpmValidationPathsByLanguageCode.Add(dpmValidation.LanguageCode, dpmValidation.Value);
            }
            
            foreach (var formulaLinkbaseValidation in taxonomyItem.FormulaLinkbaseValidations.Where(v => !string.IsNullOrEmpty(v.Value)))
            {
                taxonomyItemNode.FormulaLinkbaseValidationPathsByLanguageCode.Add(formulaLinkbaseValidation.LanguageCode, formulaLinkbaseValidation.Value);
            }

            foreach (var calculationLinkbase in taxonomyItem.CalculationLinkbases.Where(l => !string.IsNullOrEmpty(l.Value)))
            {
                taxonomyItemNode.CalculationPathsByLanguageCode.Add(calculationLinkbase.LanguageCode, calculationLinkbase.Value);
            }

            // Presentations are not filtered, so an empty presentation path is still stored under
            // its language code.
            foreach (var presentation in taxonomyItem.Presentations)
            {
                taxonomyItemNode.PresentationDataPath.Add(presentation.LanguageCode, presentation.Value);
            }

            foreach (var definition in taxonomyItem.Definitions.Where(d => !string.IsNullOrEmpty(d.Value)))
            {
                taxonomyItemNode.DefinitionDataPath.Add(definition.LanguageCode, definition.Value);
            }

            taxonomyItemNode.ExtensionPath = taxonomyItem.Extension;
            taxonomyItemNode.DimensionDefaultMembersPath = taxonomyItem.DimensionDefaultMembers;

            // If the node's language code matches no presentation language, it switches to the
            // first presentation's language. For example, a node with "en" and presentations "de"
            // then "fr" becomes "de". First throws when the item has no presentations at all.
            if (ShouldUpdateTaxonomySelectorItemLanguageCode(taxonomyItemNode, taxonomyItem))
            {
                taxonomyItemNode.LanguageCode = taxonomyItem.Presentations.First().LanguageCode;
            }

            // Items outside the data point model stop here and keep empty table entries and no
            // table group info.
            if (!taxonomyItemNode.IsDataPointModel)
            {
                return taxonomyItemNode;
            }

            foreach (var tableEntry in taxonomyItem.Tables)
            {
                // Tables are keyed by UniqueId, so a repeated id throws.
                taxonomyItemNode.TableEntries.Add(tableEntry.UniqueId, tableEntry.Value);
            }

            taxonomyItemNode.TableGroupInfo = Convert(taxonomyItem.TableGroupsInfo);

            return taxonomyItemNode;
        }

        private static System.Collections.Generic.List<Data.AutomaticInclude> GetAutomaticIncludes(TaxonomyItem taxonomyItem)
        {
            return taxonomyItem.AutomaticIncludes.Select(automaticInclude => new Data.AutomaticInclude
            {
                UniqueID = automaticInclude.UniqueID,
                Type = automaticInclude.Type,
                ElementName = automaticInclude.ElementName ?? string.Empty,
                Value = automaticInclude.GetValue(),
                TupleRef = automaticInclude.TupleRef ?? string.Empty,
                TupleOrder = automaticInclude.TupleOrder,
                ConditionType = automaticInclude.ConditionType,
                ConditionValue = automaticInclude.ConditionValue?.Trim() ?? string.Empty,
                TableCodes = GetTableCodes(automaticInclude),
                RawValue = automaticInclude.RawValue
            }).ToList();
        }

        /// <summary>
        /// Without table codes the result is None. Otherwise the whole string is trimmed once and
        /// split on ';', so " T1;T2 " gives ["T1", "T2"], while "T1; T2" keeps the space in " T2".
        /// An empty string gives Some with one empty entry.
        /// </summary>
        private static SuccincT.Options.Option<System.Collections.Generic.List<string>> GetTableCodes(AutomaticInclude automaticInclude)
        {
            return automaticInclude.TableCodes?.Trim()
                .Split(';')
                .ToList()
                .Some() ?? SuccincT.Options.Option<System.Collections.Generic.List<string>>.None();
        }

        /// <summary>
        /// Parsing always uses the en-GB format, so day comes before month no matter which culture
        /// the machine runs under.
        /// </summary>
        private static DateTime ParseDate(string dateString)
        {
            return DateTime.Parse(dateString, new CultureInfo("en-gb").DateTimeFormat, DateTimeStyles.None);
        }

        private static bool ShouldUpdateTaxonomySelectorItemLanguageCode(TaxonomySelectorItem taxonomySelectorItem,
            TaxonomyItem taxonomyItem)
        {
            // String.Equals compares ordinally and is case-sensitive, so "EN" does not match "en"
            // and would trigger the switch.
            return taxonomyItem.Presentations.Any(p => p.LanguageCode.Equals(taxonomySelectorItem.LanguageCode)) ==
                   false;
        }

        /// <summary>
        /// Only the first entry for each language code is kept, and later entries with the same
        /// code are ignored. A null TableGroups list stays null, and groups with an empty label are
        /// dropped.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, TableGroupInfo> Convert(
            System.Collections.Generic.IEnumerable<Tax.TableGroupInfo> tableGroupsInfo)
        {
            var taxonomyTableGroupsInfo = new System.Collections.Generic.Dictionary<string, TableGroupInfo>();

            foreach (var tableGroupInfo in tableGroupsInfo)
            {
                if (taxonomyTableGroupsInfo.ContainsKey(tableGroupInfo.LanguageCode) == false)
                {
                    taxonomyTableGroupsInfo.Add(
                        tableGroupInfo.LanguageCode,
                        new TableGroupInfo
                        {
                            LanguageCode = tableGroupInfo.LanguageCode,
                            TableGroups = tableGroupInfo.TableGroups?.Where(tg => !string.IsNullOrEmpty(tg.Label))
                                .Select(Convert)
                                .ToList()
                        });
                }
            }

            return taxonomyTableGroupsInfo;
        }

        private static TableGroup Convert(Tax.TableGroup tableGroup)
        {
            // Table references with an empty Id are dropped, and the remaining ids keep their
            // parsed order.
            return new TableGroup
            {
                GroupLabel
                    = tableGroup.Label,
                TableIds = tableGroup.TableRefs.Where(tr => !string.IsNullOrEmpty(tr.Id))
                    .Select(tableRef => tableRef.Id)
                    .ToList()
            };
        }
    }
}
