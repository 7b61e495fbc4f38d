/*
 * Chooses the table references across which a DPM validation rule is exploded, from the table
 * aliases in the rule's scope and the tables its formula references. Scope aliases are split on
 * ";", and any alias starting with "!" is skipped. Sheet explosion uses the first remaining alias
 * that has a multidimensional reference, keeps those of its multidimensional references whose
 * table code the formula uses, and otherwise falls back to the table of the formula's first cell
 * reference. Row or column explosion uses the first remaining alias of any kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Data;
using Data.Interfaces;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal sealed class RuleExplosionTablesDetector : IRuleExplosionTablesDetector
    {
        public const string NotExistsRuleTableCodePrefix = "!";
        public const string RuleScopeTableAliasesDelimiter = ";";

        private readonly ITablesContainer _tablesContainer;

        public RuleExplosionTablesDetector(ITablesContainer tablesContainer)
        {
            Ensure.That(tablesContainer, "tablesContainer").IsNotNull();

            _tablesContainer = tablesContainer;
        }

        /// <summary>
        /// Example: with scope "!A;B", alias A is skipped, and if B has multidimensional references
        /// that the formula uses, those are returned. The list is materialised so that Any and the
        /// return value do not run the query twice.
        /// </summary>
        public IEnumerable<ITableReference> GetTablesForSheetExplosion(FormulaExpression expression)
        {
            Ensure.That(expression, "expression").IsNotNull();

            var explosionLimitingByScopeTableWithSheetCode = GetTablesFromScope(expression).ToList();

            return explosionLimitingByScopeTableWithSheetCode.Any()
                ? explosionLimitingByScopeTableWithSheetCode
                : ExplodeFromFirstMultiDimensionalTableInRule(expression);
        }

        /// <summary>
        /// Returns nothing unless the limit table is multidimensional and the formula references
        /// it; otherwise it narrows the scope tables to the limit table's sheet code. The result is
        /// lazy and reads the tables container when it is enumerated.
        /// </summary>
        public IEnumerable<ITableReference> GetTablesForSheetExplosion(FormulaExpression expression, ITableReference explosionLimitTable)
        {
            Ensure.That(expression, "expression").IsNotNull();
            Ensure.That(explosionLimitTable, "explosionLimitTable").IsNotNull();

            if (!explosionLimitTable.IsMultiDimensional || !expression.DoesReferenceTable(explosionLimitTable.TableCode))
            {
                return Enumerable.Empty<ITableReference>();
            }

            return GetTablesFromScope(expression).Where(t => t.SheetCode == explosionLimitTable.SheetCode);
        }

        /// <summary>
        /// Multidimensional tables count only when the formula references them together with their
        /// sheet code; other tables need the table code alone.
        /// </summary>
        public IEnumerable<ITableReference> GetTablesForRowOrColumnExplosion(FormulaExpression expression)
        {
            Ensure.That(expression, "expression").IsNotNull();

            return GetScopeTables(expression)
                .Where(t => t.IsMultiDimensional
                    ? expression.DoesReferenceTable(t.TableCode, t.SheetCode)
                    : expression.DoesReferenceTable(t.TableCode))
                .ToList();
        }

        private IEnumerable<ITableReference> GetTablesFromScope(FormulaExpression expression)
        {
            return GetScopeMultidimensionalTables(expression)
                .Where(t => t.IsMultiDimensional && expression.DoesReferenceTable(t.TableCode));
        }

        private IEnumerable<ITableReference> GetScopeMultidimensionalTables(FormulaExpression expression)
        {
            var scopeTableCode = TryGetScopeMultiDimensionalTableCode(expression.Scope.TableAlias);
            if (scopeTableCode == null)
            {
                return Enumerable.Empty<ITableReference>();
            }

            return GetTableReferencesByCode(scopeTableCode);
        }

        private IEnumerable<ITableReference> GetTableReferencesByCode(string tableCode)
        {
            return _tablesContainer.TableReferences.FindByTableCode(tableCode);
        }

        /// <summary>
        /// Unlike TryGetScopeTableCode, this skips aliases with no multidimensional reference, and
        /// it returns null when no alias qualifies.
        /// </summary>
        private string TryGetScopeMultiDimensionalTableCode(string ruleScope)
        {
            return ruleScope.Split(RuleScopeTableAliasesDelimiter.ToCharArray())
                .FirstOrDefault(alias => !alias.StartsWith(NotExistsRuleTableCodePrefix) && IsMultiDimensionalScopeTableCode(alias));
        }

        private bool IsMultiDimensionalScopeTableCode(string scopeTableCode)
        {
            return GetTableReferencesByCode(scopeTableCode).Any(table => table.IsMultiDimensional);
        }

        private IEnumerable<ITableReference> ExplodeFromFirstMultiDimensionalTableInRule(FormulaExpression expression)
        {
            return GetTablesFromFirstTableCodeReferencedByRule(expression)
                .Where(table => table.IsMultiDimensional);
        }

        private IEnumerable<ITableReference> GetTablesFromFirstTableCodeReferencedByRule(FormulaExpression expression)
        {
            // First() throws InvalidOperationException when the formula has no cell references.
            var firstTableCodeFromRule = expression.GetCellReferences().First().TableAlias;

            return GetTableReferencesByCode(firstTableCodeFromRule);
        }

        private IEnumerable<ITableReference> GetScopeTables(FormulaExpression expression)
        {
            var scopeTableCode = TryGetScopeTableCode(expression.Scope.TableAlias);
            if (scopeTableCode == null)
            {
                return Enumerable.Empty<ITableReference>();
            }

            return GetTableReferencesByCode(scopeTableCode);
        }

        private static string TryGetScopeTableCode(string ruleScope)
        {
            return ruleScope.Split(RuleScopeTableAliasesDelimiter.ToCharArray())
                .FirstOrDefault(alias => !alias.StartsWith(NotExistsRuleTableCodePrefix));
        }
    }
}
