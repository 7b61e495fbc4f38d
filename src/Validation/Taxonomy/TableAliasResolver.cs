/*
 * Rewrites the table aliases in validation-rule cell references into concrete table codes from the
 * loaded taxonomy, then filters rules down to those that apply to the loaded entry point. A
 * reference is first tried as an exact table code, then as a wildcard alias matching a single
 * table. Failing both, it goes through a resolver key from the injected factory, and the outcome
 * of that lookup is cached by the key string. References nested in row and column filters, and the
 * scopes of multi-formula parts, are resolved recursively.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EnsureThat;
using Data;
using Data.Interfaces;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;

namespace Validation.Taxonomy
{
	internal sealed class TableAliasResolver : ITableAliasResolver
	{
	    /// <summary>
	    /// Each occurrence in an alias matches any two characters when compared with table codes.
	    /// </summary>
	    private const string TableCodeWildCard = "xx";
        private readonly IEnumerable<TableLayoutDefinition> _tableDefinitions;
		private readonly string _entryPointId;
		/// <summary>
		/// Exact table codes, so an alias that already equals a real code needs no further lookup.
		/// </summary>
		private readonly HashSet<string> _availableTableCodes;
	    private readonly ITableAliasResolverKeyFactory _tableAliasResolverKeyFactory;
        /// <summary>
        /// Resolved codes keyed by the resolver key string; an empty string records a lookup that
        /// found no table, so it is not repeated.
        /// </summary>
        private readonly IDictionary<string, string> _tableCodesByResolverKey = new Dictionary<string, string>();
		/// <summary>
		/// Candidate tables per alias, stored as lists so the regex scan over all definitions runs
		/// once per alias.
		/// </summary>
		private readonly IDictionary<string, IEnumerable<ITableLayoutDefinition>> _entryPointTablesByTableAlias = new Dictionary<string, IEnumerable<ITableLayoutDefinition>>();

        public TableAliasResolver(ApplicationTaxonomy taxonomy, ITableAliasResolverKeyFactory tableAliasResolverKeyFactory)
		{
			Ensure.That(taxonomy, "taxonomy")
				.IsNotNull();

            Ensure.That(tableAliasResolverKeyFactory, "tableAliasResolverKeyFactory")
                .IsNotNull();

            _tableDefinitions			    = taxonomy.TableDefinitions;
			_entryPointId				    = taxonomy.EntryPointId;
			_availableTableCodes		    = new HashSet<string>(GetAvailableTableCodes());
		    _tableAliasResolverKeyFactory   = tableAliasResolverKeyFactory;
		}

		/// <summary>
		/// Mutates the references in place: every cell reference of a rule, including those in its
		/// filters, is handled before the expression's scope.
		/// </summary>
		public void ResolveTableAliasesInValidationRules(IEnumerable<IDpmValidationRule> rulesToProcess)
		{
			Ensure.That(rulesToProcess, "rulesToProcess")
				.IsNotNull();

			foreach (var rule in rulesToProcess)
			{
				foreach (var tableCellReference in rule.Expression.GetCellReferences())
				{
					ResolveTableAliasForCellReference(tableCellReference);
				}

			    ResolveScope(rule.Expression);
            }
		}

		/// <summary>
		/// Deferred through Where, so each rule is checked against the references' aliases as they
		/// are when enumerated: it must apply to the entry point and have no cell reference with a
		/// blank alias.
		/// </summary>
		public IEnumerable<IDpmValidationRule> GetRulesForLoadedEntryPoint(IEnumerable<IDpmValidationRule> dpmValidationRules)
		{
			Ensure.That(dpmValidationRules, "dpmValidationRules")
				.IsNotNull();

			return dpmValidationRules.Where(IsRuleFromLoadedEntryPoint);
		}

		private IEnumerable<string> GetAvailableTableCodes()
		{
			return _tableDefinitions.Select(table => table.TableCode);
		}

		private void ResolveTableAliasForCellReference(ITableCellReference cellReference)
		{
			// Exact codes need no work, and a wildcard alias matching one table is resolved inside
			// this check itself; only the remaining aliases use the keyed lookup.
			if (!DoesTableAliasEqualExistingTableCode(cellReference))
			{
                ResolveTableAlias(cellReference, _tableAliasResolverKeyFactory.GetAliasResolverKey(cellReference));
            }

            // Runs whether or not the alias itself resolved; filter references can carry their own
            // filters, so this recurses until none remain.
            ResolveTableAliasesInFilter(cellReference);
        }

	    private void ResolveTableAliasesInFilter(ITableCellReference cellReference)
	    {
	        foreach (var cellReferenceFromFilter in GetCellReferencesFromFilter(cellReference))
	        {
	            ResolveTableAliasForCellReference(cellReferenceFromFilter);
	        }
	    }

	    private IEnumerable<ITableCellReference> GetCellReferencesFromFilter(ITableCellReference cellReference)
	    {
	        return GetCellReferencesFromFilter(cellReference.Row.Filter).Concat(GetCellReferencesFromFilter(cellReference.Column.Filter));
	    }

	    private IEnumerable<ITableCellReference> GetCellReferencesFromFilter(FormulaExpression filter)
	    {
	        // A missing filter, or one that yields no reference list, contributes no references.
	        var cellReferences = filter?.GetCellReferences();
	        return cellReferences ?? Enumerable.Empty<ITableCellReference>();
	    }

	    private void ResolveTableAlias(ITableCellReference tableCellReference, ITableAliasResolverKey key)
		{
			// The first reference with a given key string computes the result; later references
			// with the same key reuse it, including a cached miss.
			if (!IsTableCodeAlreadyResolved(key))
			{
				ResolveTableCode(tableCellReference, key);
			}

			var tableCode = GetTableCodeFromCache(key);

            // Empty string is the miss marker written by AddEmptyTableAliasToCache.
            if (tableCode != string.Empty)
			{
				tableCellReference.ResolveTableAlias(tableCode);
			}
			else
			{
				tableCellReference.MarkTableAliasAsNotResolved();
			}
		}

		private bool DoesTableAliasEqualExistingTableCode(ITableCellReference tableCellReference)
		{
			var tableCode = tableCellReference.TableAlias;
			if (_availableTableCodes.Contains(tableCode))
			{
				return true;
			}

			return tableCode.Contains(TableCodeWildCard) && TryResolveWildCardTableCode(tableCellReference);
		}

		private bool TryResolveWildCardTableCode(ITableCellReference tableCellReference)
		{
			// Searches all table definitions rather than the per-alias cache; with zero or several
			// matches, false is returned and the reference is left unchanged.
			var tablesWithCode = GetTablesMatchingAlias(tableCellReference.TableAlias).ToList();
			if (tablesWithCode.Count != 1)
			{
				return false;
			}

			tableCellReference.ResolveTableAlias(tablesWithCode.First().TableCode);
			return true;
		}

		private bool IsTableCodeAlreadyResolved(ITableAliasResolverKey key)
		{
			return _tableCodesByResolverKey.ContainsKey(key.Key);
		}

		private void ResolveTableCode(ITableCellReference tableCellReference, ITableAliasResolverKey key)
		{
		    // An empty entry is cached both when the alias matches no table and when no candidate
		    // satisfies the key.
		    var tables = GetEntryPointTablesMatchingAlias(tableCellReference.TableAlias).ToList();
			if (tables.Any())
			{
				var table = GetTableMatchingKey(tables, key);
				if (table != null)
				{
					AddTableAliasToCache(table, key);
					return;
				}
			}

            AddEmptyTableAliasToCache(key);
        }

        private IEnumerable<ITableLayoutDefinition> GetEntryPointTablesMatchingAlias(string tableAlias)
        {
            if (!_entryPointTablesByTableAlias.ContainsKey(tableAlias))
            {
                _entryPointTablesByTableAlias.Add(tableAlias, GetTablesMatchingAlias(tableAlias).ToList());
            }

            return _entryPointTablesByTableAlias[tableAlias];
        }

        private IEnumerable<ITableLayoutDefinition> GetTablesMatchingAlias(string tableAlias)
        {
            // Alias "T1xx" becomes "^T1...*", which matches codes starting with T1 followed by at
            // least two characters, such as T105 or T1050; with no end anchor, matching works by
            // prefix.
            var pattern = "^" + tableAlias.Replace(TableCodeWildCard, "..") + ".*";
            return _tableDefinitions.Where(t => Regex.IsMatch(t.TableCode, pattern, RegexOptions.Compiled));
        }

        private ITableLayoutDefinition GetTableMatchingKey(IEnumerable<ITableLayoutDefinition> tables, ITableAliasResolverKey key)
        {
            // The first candidate in definition order that the key accepts wins.
            return tables.FirstOrDefault(key.IsMatchingTable);
        }

        private void AddTableAliasToCache(ITableLayoutDefinition table, ITableAliasResolverKey key)
		{
			if (table != null)
			{
				_tableCodesByResolverKey[key.Key] = table.TableCode;
			}
			else
			{
                AddEmptyTableAliasToCache(key);
            }
		}

		private void AddEmptyTableAliasToCache(ITableAliasResolverKey key)
		{
			_tableCodesByResolverKey[key.Key] = string.Empty;
		}

		private string GetTableCodeFromCache(ITableAliasResolverKey key)
		{
			return _tableCodesByResolverKey[key.Key];
		}

		private bool IsRuleFromLoadedEntryPoint(IDpmValidationRule rule)
		{
			return IsRuleApplicableForEntryPoint(rule) && !DoesRuleContainNonResolvedTableAliases(rule);
		}

		private bool IsRuleApplicableForEntryPoint(IDpmValidationRule rule)
		{
			// A rule passes when no entry point is loaded, when it lists none, or when the loaded
			// id contains one of its entries as a substring, so an id "ep_a_full" matches a rule
			// listing "ep_a".
			return string.IsNullOrWhiteSpace(_entryPointId) || !rule.ApplicableEntryPoints.Any() || rule.ApplicableEntryPoints.Any(ep => _entryPointId.Contains(ep));
		}

		private bool DoesRuleContainNonResolvedTableAliases(IDpmValidationRule rule)
		{
			return rule.Expression.GetCellReferences().Any(cellRef => string.IsNullOrWhiteSpace(cellRef.TableAlias));
		}

        private void ResolveScope(FormulaExpression expression)
	    {
	        var scope = expression.Scope;
            // Only wildcard scope aliases are touched here, and only when they match exactly one
            // table; other scope aliases stay as they are.
            if (scope.TableAlias.Contains(TableCodeWildCard))
	        {
	            TryResolveWildCardTableCode(scope);
	        }

            ResolveScopesInMultiExpression(expression);
	    }

	    private void ResolveScopesInMultiExpression(FormulaExpression expression)
	    {
	        foreach (var multiExpression in expression.Formula.OfType<MultiFormulaExpression>())
	        {
                // Multi-formula scopes get the full treatment, including the keyed lookup and
                // filter recursion.
                ResolveTableAliasForCellReference(multiExpression.Scope);
	        }
	    }
	}
}
