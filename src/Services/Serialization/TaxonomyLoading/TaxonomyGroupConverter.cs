/*
 * Turns one parsed taxonomy group into a selector tree node. The base class creates the node, and
 * then the group-level settings are copied onto it. Each taxonomy item is converted by the
 * injected item converter, with this node as its parent. Variable scale rules and precision
 * settings are converted by the static helpers below. Items are converted only after AssemblyRef,
 * SchemaReference and IsDataPointModel are set, because TaxonomyItemConverter reads those values
 * from its parent node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tagging.Contracts.Scales.Models;
using Services.Serialization.TaxonomyLoading.Tax;
using Data;
using Common.Extensions;
using Common.Helpers;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class TaxonomyGroupConverter : TaxonomyNodeConverterBase, ITaxonomyGroupConverter
    {
        private readonly ITaxonomyItemConverter _taxonomyItemConverter;

        public TaxonomyGroupConverter(ITaxonomyItemConverter taxonomyItemConverter)
        {
            _taxonomyItemConverter = taxonomyItemConverter;
        }

        public TaxonomySelectorItem Convert(
            TaxonomyGroup taxonomyGroup,
            TaxonomySelectorItem parentItem)
        {
            var taxonomyGroupItem = CreateTaxonomySelectorItem(taxonomyGroup, parentItem);

            taxonomyGroupItem.AssemblyRef = taxonomyGroup.AssemblyRef ?? string.Empty;

            taxonomyGroupItem.ItemType = TaxonomyData.TaxonomySelectorItemType.TaxonomyGroup;
            taxonomyGroupItem.SchemaReference = taxonomyGroup.SchemaRef ?? string.Empty;
            taxonomyGroupItem.SchemaName = taxonomyGroupItem.Label;

            // A missing flag means false. Any other value goes through bool.Parse, which accepts
            // "true" or "false" in any letter case and throws FormatException for anything else.
            taxonomyGroupItem.IsDataPointModel = taxonomyGroup.IsDpm != null && bool.Parse(taxonomyGroup.IsDpm);

            taxonomyGroupItem.IsDefaultTaxonomy = taxonomyGroup.IsDefault;
            taxonomyGroupItem.IsEsefBasedTaxonomy = taxonomyGroup.IsEsefBasedTaxonomy;
            taxonomyGroupItem.IsTaxonomyExtensionSupported = taxonomyGroup.IsTaxonomyExtensionSupported;

            // ToDictionary throws ArgumentException if two schema locations share a prefix, so
            // prefixes must be unique within a group.
            taxonomyGroupItem.UsedSchemaLocationsByPrefix = taxonomyGroup.UsedSchemaLocationsWithPrefix.ToDictionary(slwp => slwp.Prefix, slwp => slwp.SchemaLocation);
            
            taxonomyGroupItem.EntriesCompatible = taxonomyGroup.EntriesCompatible;
            // The group node is passed as the parent to each item, and the items are appended in
            // the order they were parsed.
            taxonomyGroupItem.Children.AddRange(taxonomyGroup.TaxonomyItems.Select(ti => _taxonomyItemConverter.Convert(ti, taxonomyGroupItem)));

            taxonomyGroupItem.VariableScales.AddRange(TaxonomyGroupConverter.ProcessVariableScales(element: taxonomyGroup));
            taxonomyGroupItem.Precisions.AddRange(taxonomyGroup.Precisions.Select(ConvertPrecision));

            return taxonomyGroupItem;
        }

        private static IEnumerable<IVariableScaleDefinition> ProcessVariableScales(TaxonomyGroup element)
        {
            return element.VariableScales.Select(ProcessVariableScale);
        }

        private static IVariableScaleDefinition ProcessVariableScale(VariableScale element)
        {
            return new VariableScaleDefinition(id: element.Id, name: element.Name, rules: element.Rules.Select(ProcessVariableScaleRule));
        }

        private static IVariableScaleRule ProcessVariableScaleRule(Rule element)
        {
            // The rule value must be an integer string, because int.Parse throws on anything else.
            // From and To accept decimals or the MaxValue keyword.
            return new VariableScaleRule
            (
                condition: element.Condition,
                from: ParseDecimalProperty(element.From),
                to: ParseDecimalProperty(element.To),
                value: int.Parse(element.Value)
            );
        }

        /// <summary>
        /// The literal "MaxValue" stands for an open upper bound. For example, From "1000" with To
        /// "MaxValue" covers every amount from 1000 upwards. Any other text is parsed with
        /// decimal.TryParse under the current culture. A null or unparsable value raises
        /// InvalidProgramException, which stops the whole group conversion.
        /// </summary>
        private static decimal ParseDecimalProperty(string value)
        {
            if (value == "MaxValue")
            {
                return decimal.MaxValue;
            }

            if (!decimal.TryParse(value, out var result))
            {
                throw new InvalidProgramException($"Incorrect VariableScale rule");
            }

            return result;
        }

        private static Precision ConvertPrecision(TaxonomyParser.TaxonomyConfiguration.Models.Precision parsedPrecision)
        {
            return new Precision
            (
                significantDecimals: parsedPrecision.SignificantDecimals,
                tables: parsedPrecision.Tables.Select(ConvertTablePrecision)
            );
        }

        /// <summary>
        /// The table code is kept as given, and the Columns text is turned into a list of column
        /// codes by ValueListHelper.Split.
        /// </summary>
        private static TablePrecision ConvertTablePrecision(TaxonomyParser.TaxonomyConfiguration.Models.TablePrecision parsedTablePrecision)
        {
            return new TablePrecision
            (
                parsedTablePrecision.Code,
                columnCodes: ValueListHelper.Split(parsedTablePrecision.Columns)
            );
        }
    }
}
