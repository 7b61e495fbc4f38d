/*
 * Expands one validation rule into many by exploding it along columns, then rows, then sheets,
 * with every rule from one step fed into the next. For each step, the tables detector chooses the
 * tables that drive that axis and the cell-codes cache supplies their codes. The rule, the codes
 * and the axis then go to the single-axis rule exploder. An optional ExplosionLimitationTable
 * narrows the tables used for sheet explosion.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Interfaces;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;
using EnsureThat;

namespace Validation.Taxonomy.DpmRuleExplosion
{
  internal sealed class RuleExploder : IRuleExploder
  {
    private readonly ITableCellCodesCache _cellCodesCache;
    private readonly IRuleExplosionTablesDetector _ruleExplosionTablesDetector;
    private readonly ISingleAxisRuleExploder _singleAxisRuleExploder;

    public RuleExploder(ITableCellCodesCache cellCodesCache, IRuleExplosionTablesDetector ruleExplosionTablesDetector, ISingleAxisRuleExploder singleAxisRuleExploder)
    {
      EnsureArg.IsNotNull(ruleExplosionTablesDetector, nameof(ruleExplosionTablesDetector));
      EnsureArg.IsNotNull(cellCodesCache, nameof(cellCodesCache));
      EnsureArg.IsNotNull(singleAxisRuleExploder, nameof(singleAxisRuleExploder));
      _cellCodesCache = cellCodesCache;
      _ruleExplosionTablesDetector = ruleExplosionTablesDetector;
      _singleAxisRuleExploder = singleAxisRuleExploder;
    }

    /// <summary>
    /// Read only during sheet explosion; null lets the detector choose sheet tables without a
    /// limit.
    /// </summary>
    public ITableReference ExplosionLimitationTable { get; set; }

    public IEnumerable<IDpmValidationRule> Explode(IDpmValidationRule rule)
    {
      EnsureArg.IsNotNull(rule, nameof(rule));
      // The chain uses SelectMany, so rows and sheets are exploded lazily as the result is
      // enumerated. For example, 3 column codes and 2 row codes give 6 rules before the sheet
      // step, and ExplosionLimitationTable is read at enumeration time rather than when Explode is
      // called.
      return ExplodeByColumns(rule).SelectMany(ExplodeByRows).SelectMany(ExplodeBySheets);
    }

    private IEnumerable<IDpmValidationRule> ExplodeByColumns(IDpmValidationRule rule)
    {
      return ExplodeRuleByAxis(rule, Axis.Column);
    }

    private IEnumerable<IDpmValidationRule> ExplodeByRows(IDpmValidationRule rule)
    {
      return ExplodeRuleByAxis(rule, Axis.Row);
    }

    private IEnumerable<IDpmValidationRule> ExplodeBySheets(IDpmValidationRule rule)
    {
      return ExplodeRuleByAxis(rule, Axis.Sheet);
    }

    private IEnumerable<IDpmValidationRule> ExplodeRuleByAxis(IDpmValidationRule rule, Axis axis)
    {
      return _singleAxisRuleExploder.Explode(rule, GetCodesForExplosion(rule, axis), axis);
    }

    private IEnumerable<TableCellCodeInfo> GetCodesForExplosion(IDpmValidationRule rule, Axis axis)
    {
      // ToList fixes the table sequence, so the emptiness check and the id projection see the same
      // tables.
      return GetCodesForAxis(GetTablesForExplosion(rule, axis).ToList(), axis);
    }

    private IEnumerable<ITableReference> GetTablesForExplosion(IDpmValidationRule rule, Axis axis)
    {
      return axis == Axis.Sheet ? GetTablesForSheetsExplosion(rule) : GetTablesForRowsOrColumnExplosion(rule);
    }

    private IEnumerable<ITableReference> GetTablesForSheetsExplosion(IDpmValidationRule rule)
    {
      return (ExplosionLimitationTable == null) ? _ruleExplosionTablesDetector.GetTablesForSheetExplosion(rule.Expression) :
                                                  _ruleExplosionTablesDetector.GetTablesForSheetExplosion(rule.Expression, ExplosionLimitationTable);
    }

    private IEnumerable<ITableReference> GetTablesForRowsOrColumnExplosion(IDpmValidationRule rule)
    {
      return _ruleExplosionTablesDetector.GetTablesForRowOrColumnExplosion(rule.Expression);
    }

    private IEnumerable<TableCellCodeInfo> GetCodesForAxis(IReadOnlyCollection<ITableReference> tables, Axis axis)
    {
      // With no tables the cache is not queried; for a row or column axis the scope marks as all,
      // empty codes make the expression exploder yield nothing, so the rule drops out.
      if (!tables.Any())
      {
        return Enumerable.Empty<TableCellCodeInfo>();
      }

      IEnumerable<string> tableIds = tables.Select(t => t.ReferenceId);
      return _cellCodesCache.GetCellCodesForTables(tableIds, axis);
    }
  }
}
