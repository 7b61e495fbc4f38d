/*
 * Maps table codes to filing indicator values using only the taxonomy's TableCode automatic
 * includes. An include either lists explicit table codes or, when it has no list, covers codes
 * that start with its condition value. Includes are tried in taxonomy order and the first match
 * wins, both in single lookups and in the maps. The reference-id map joins the editor's tables to
 * the table-code map.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts;

namespace Services
{
    internal sealed class FilingIndicatorFinder : IFilingIndicatorFinder
    {
        private readonly ApplicationTaxonomy _taxonomy;
        private readonly ITablesDocumentEditor _tablesDocumentEditor;
        /// <summary>
        /// Filtered once at construction, so includes with other condition types are never
        /// consulted.
        /// </summary>
        private readonly IReadOnlyCollection<AutomaticInclude> _automaticIncludes;

        public FilingIndicatorFinder(ApplicationTaxonomy taxonomy, ITablesDocumentEditor tablesDocumentEditor)
        {
            _taxonomy = taxonomy;
            _tablesDocumentEditor = tablesDocumentEditor;
            _automaticIncludes = GetTableAutomaticIncludes(taxonomy);
        }

        public string GetFilingIndicator(string tableCode)
        {
            foreach (var automaticInclude in _automaticIncludes)
            {
                // When an include has a code list, only that list is checked and its prefix
                // condition is skipped, even if the code is not listed.
                if (automaticInclude.TableCodes.Match(out var tableCodes))
                {
                    if (tableCodes.Contains(tableCode))
                    {
                        return automaticInclude.Value;
                    }
                }
                else if (IsConditionFulfilled(automaticInclude, tableCode))
                {
                    return automaticInclude.Value;
                }
            }

            // Also reached when the taxonomy has no TableCode includes at all.
            throw new System.InvalidOperationException("Can't find filing indicator for table " + tableCode);
        }

        public IReadOnlyDictionary<string, string> GetFilingIndicatorsByTableCodes()
        {
            var result = new Dictionary<string, string>();

            foreach (var automaticInclude in _automaticIncludes)
            {
                if (automaticInclude.TableCodes.Match(out var tableCodes))
                {
                    foreach (var tableCode in tableCodes)
                    {
                        // When two includes map the same table code, the first one in taxonomy
                        // order wins, as in GetFilingIndicator.
                        if (!result.ContainsKey(tableCode))
                        {
                            result.Add(tableCode, automaticInclude.Value);
                        }
                    }
                }
                else
                {
                    // For prefix includes, only codes of the taxonomy's table definitions enter
                    // the map, whereas GetFilingIndicator tests whatever code it is given.
                    var tableDefinitionsWithFilingIndicators = _taxonomy.TableDefinitions
                        .Where(td => IsConditionFulfilled(automaticInclude, td.TableCode));

                    foreach (var tableDefinition in tableDefinitionsWithFilingIndicators)
                    {
                        if (!result.ContainsKey(tableDefinition.TableCode))
                        {
                            result.Add(tableDefinition.TableCode, automaticInclude.Value);
                        }
                    }
                }
            }

            return result;
        }

        public IReadOnlyDictionary<string, string> GetFilingIndicatorsByTableReferenceIds()
        {
            IReadOnlyDictionary<string, string> filingIndicatorsByTableCode = GetFilingIndicatorsByTableCodes();

            // ToDictionary throws if two tables share a reference id, and the indexer throws
            // KeyNotFoundException for a table whose code got no indicator.
            return _tablesDocumentEditor.Tables.ToDictionary(
                table => table.Reference.ReferenceId,
                table => filingIndicatorsByTableCode[table.Definition.TableCode]);
        }

        private static IReadOnlyCollection<AutomaticInclude> GetTableAutomaticIncludes(
            ApplicationTaxonomy taxonomy)
        {
            return taxonomy.AutomaticIncludes
                .Where(ai => ai.ConditionType == AutomaticIncludeConditionType.TableCode)
                .ToReadOnly();
        }

        private bool IsConditionFulfilled(AutomaticInclude automaticInclude, string tableCode)
        {
            // Example: condition "F01" matches "F01.01" but not "F02.01"; an empty condition value
            // matches every code.
            return tableCode.StartsWith(automaticInclude.ConditionValue);
        }
    }
}
