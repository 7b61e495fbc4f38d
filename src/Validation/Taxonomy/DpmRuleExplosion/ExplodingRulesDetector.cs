/*
 * Prepares validation rules for explosion by checking which tables their cell references point to,
 * and changes each rule in place. The constructor indexes the taxonomy's table definitions by
 * table code. UpdateRulesRequiredExplosion then walks each rule once. Sum references into
 * typed-row tables get an all-rows code, and a rule with a plain, non-sum reference into a
 * typed-row table gets an all-rows scope. A sheet-exploding scope is cleared when its table is
 * found and is not multidimensional.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;
using EnsureThat;

namespace Validation.Taxonomy.DpmRuleExplosion
{
  internal sealed class ExplodingRulesDetector
  {
    /// <summary>
    /// Keyed by TableCode, so every later check looks up a table by the alias a reference carries;
    /// ToDictionary throws on two definitions with the same code, so construction fails rather than
    /// keeping one of them.
    /// </summary>
    private Dictionary<string, TableLayoutDefinition> _tableDefinitionsByName;

    public ExplodingRulesDetector(ApplicationTaxonomy taxonomy)
    {
      LoadTableDefinitions(taxonomy);
    }

    public void UpdateRulesRequiredExplosion(IEnumerable<IDpmValidationRule> rulesToProcess)
    {
      EnsureArg.IsNotNull(rulesToProcess,nameof(rulesToProcess));

      foreach (IDpmValidationRule rule in rulesToProcess)
      {
        // The three steps act on each rule in place and return nothing, so callers see the changes
        // through the rule objects they passed in.
        FixSumsInVariableRowTables(rule);
        if (IsRequireRowExplosion(rule))
        {
          UpdateRuleForRowExplosion(rule);
        }
        if (IsDeclaredForSheetExplosion(rule))
        {
          VerifySheetExplosionValidity(rule);
        }
      }
    }

    private void LoadTableDefinitions(ApplicationTaxonomy taxonomy)
    {
      _tableDefinitionsByName = taxonomy.TableDefinitions.ToDictionary(tableDefinition => tableDefinition.TableCode);
    }

    private void FixSumsInVariableRowTables(IDpmValidationRule rule)
    {
      IEnumerable<ITableCellReference> sumCellReferences = rule.Expression.GetCellReferences().Where(IsVariableRowCellReferenceFromSum);
      foreach (ITableCellReference cellRef in sumCellReferences)
      {
        // Only a reference with an empty row is changed, so a sum over all sheets with no row
        // (Sheet all, Row empty) becomes a sum over all rows too, while a reference that already
        // names a row keeps it.
        if (cellRef.Row == TableCellReferenceCode.Empty)
        {
          cellRef.Row = TableCellReferenceCode.IsAllSet;
        }
      }
    }

    private bool IsVariableRowCellReferenceFromSum(ITableCellReference cellRef)
    {
      return IsFromSum(cellRef) && IsVariableRowCellReference(cellRef);
    }

    private bool IsFromSum(ITableCellReference cellRef)
    {
      return cellRef.Row.IsAll || cellRef.Sheet.IsAll;
    }

    private bool IsRequireRowExplosion(IDpmValidationRule rule)
    {
      return rule.Expression.GetCellReferences().Any(IsVariableRowCellReferenceNotFromSum);
    }

    private bool IsVariableRowCellReferenceNotFromSum(ITableCellReference cellRef)
    {
      return !IsFromSum(cellRef) && IsVariableRowCellReference(cellRef);
    }

    private bool IsVariableRowCellReference(ITableCellReference cellRef)
    {
      // A reference to a table the taxonomy doesn't define counts as not typed-rows, so it
      // triggers neither the sum fix nor row explosion.
      if (!_tableDefinitionsByName.ContainsKey(cellRef.TableAlias))
      {
        return false;
      }
      return _tableDefinitionsByName[cellRef.TableAlias].IsTypedRows;
    }

    private void UpdateRuleForRowExplosion(IDpmValidationRule rule)
    {
      rule.Expression.Scope.Row = TableCellReferenceCode.IsAllSet;
    }

    private bool IsDeclaredForSheetExplosion(IDpmValidationRule rule)
    {
      return rule.Expression.Scope.Sheet.IsAll;
    }

    private void VerifySheetExplosionValidity(IDpmValidationRule rule)
    {
      TableLayoutDefinition tableDefinition = GetTableDefinitionFromScope(rule);
      // When no matching table is found, the scope's sheet code is left as it is, so the rule
      // still explodes by sheets.
      if ((tableDefinition != null) && !tableDefinition.IsMultiDimensional)
      {
        rule.Expression.Scope.Sheet = TableCellReferenceCode.Empty;
      }
    }

    private TableLayoutDefinition GetTableDefinitionFromScope(IDpmValidationRule rule)
    {
      TableLayoutDefinition tableDefinition;
      string tableName = GetMatchingTableNameFromFormulas(rule);

      if (tableName == null || !_tableDefinitionsByName.TryGetValue(tableName, out tableDefinition))
      {
        return null;
      }

      return tableDefinition;
    }

    private string GetMatchingTableNameFromFormulas(IDpmValidationRule rule)
    {
      // Matching is by prefix: the first reference whose alias starts with the scope alias wins,
      // so a scope alias T1 also matches a reference to T10 if that reference comes first.
      var referenceToRules = rule.Expression.GetCellReferences().FirstOrDefault(f => f.TableAlias.StartsWith(rule.Expression.Scope.TableAlias));
      return referenceToRules == null ? null : referenceToRules.TableAlias;
    }
  }
}
