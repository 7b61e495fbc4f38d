/*
 * Wraps a loaded document's facts, filing indicators and taxonomy behind the lookups that formula
 * validation needs. The constructor copies the exportable facts and drops those the duplicate
 * mapper knows to make a second "calculation" list. It then builds by-id, by-name,
 * by-explicit-member and by-period caches once, so later queries are mostly dictionary reads.
 * Methods taking isForCalculation choose between the full view and the duplicate-free view.
 * Cell-code lookups go through the document's table references and cell caches, resolving anchor
 * ids to facts through the duplicate-free id map first and the document's tags otherwise.
 */
using Common.Enums;
using Common.Extensions;
using Data;
using Data.Interfaces;
using MoreLinq;
using SuccincT.Functional;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using Validation.FormulaLinkbase.Models.Values;
using Validation.FormulaLinkbase.Services;

namespace Validation.FormulaLinkbase.Models {

    internal sealed class Document {

        public Document(IEnumerable<IXbrlFact> exportableFacts, DuplicateFactsMapper duplicateFactsMapper, IEnumerable<FilingIndicatorFact> filingIndicators, ApplicationTaxonomy applicationTaxonomy, 
            IRatDocument document, IFactValuesService factValuesService) {
            _facts = exportableFacts.ToList();
            // Facts whose id the duplicate mapper contains are excluded here. This list backs the
            // calculation views and _factsById, so a duplicated fact is never found through that
            // map.
            _factsWithoutDuplicate = _facts.Where(f => !duplicateFactsMapper.Contains(f.Id)).ToList();
            _duplicateFactsMapper = duplicateFactsMapper;
            FilingIndicators = filingIndicators.ToReadOnly();
            _applicationTaxonomy = applicationTaxonomy;
            _document = document;
            _factValuesService = factValuesService;
            // The cache builders read fields assigned above, so these calls must stay after them:
            // CacheFactsById reads _factsWithoutDuplicate, CacheFactsByExplicitDimensionValues
            // reads _facts, and CachePeriodValueStringsByPeriod reads _document.
            _factsById = CacheFactsById();
            _factsByName = CacheFactsByName(_facts);
            _factsWithoutDuplicateByName = CacheFactsByName(_factsWithoutDuplicate);
            _factsByExplicitDimensionValues = CacheFactsByExplicitDimensionValues();
            _periodValueStringsByPeriod = CachePeriodValueStringsByPeriod();
        }

        public IEnumerable<FilingIndicatorFact> FilingIndicators { get; }
        public string TaxonomySchemaReference => _applicationTaxonomy.SchemaReference;
        public string Language => _applicationTaxonomy.Language;

        public IReadOnlyList<IXbrlFact> GetFacts(bool isForCalculation = false)
            => isForCalculation ? _factsWithoutDuplicate : _facts;

        public int GetFactCount(bool isForCalculation)
            => isForCalculation ? _factsWithoutDuplicate.Count : _facts.Count;

        public IEnumerable<IXbrlFact> GetFactsByName(string factName, bool isForCalculation = false) {
            var cache = isForCalculation ? _factsWithoutDuplicateByName : _factsByName;
            return cache.TryGetValue(factName, out var matchingFacts) ? matchingFacts : Enumerable.Empty<IXbrlFact>();
        }

        public IEnumerable<IXbrlFact> GetFactsByLocalName(string localFactName) {
            // Only the first name whose qualified form ends with a colon plus the local name is
            // used; if several prefixes share a local name, dictionary order decides. For example
            // "x" matches "p:x", but an unprefixed key "x" never matches.
            var kvp = _factsByName.FirstOrDefault(x => x.Key.EndsWith($":{localFactName}"));
            return kvp.Value ?? Enumerable.Empty<IXbrlFact>();
        }

        public ISet<IXbrlFact> GetFactsByExplicitDimensionValue(string dimension, string value)
            => _factsByExplicitDimensionValues.TryGetValue(dimension + value, out var facts) ? facts : EmptyFactSet;

        public FactValueBase GetValueForFact(IXbrlFact fact) {
            // Filing indicators bypass the value service; their value is their own XBRL value
            // wrapped as a string.
            if (fact is FilingIndicatorFact filingIndicator) {
                return new StringValue(filingIndicator.XbrlValue, filingIndicator.Id);
            }
            return _factValuesService.GetFactValue(fact.Id, _document);
        }

        public string GetDimensionValueForFact(IXbrlFact fact, string dimension)
            => FindDimension(fact, dimension).GetValue(_document);

        public string TryGetDimensionValueForFact(IXbrlFact fact, string dimensionName) {
            var dimension = TryFindDimension(fact, dimensionName);
            return dimension?.GetValue(_document);
        }

        /// <summary>
        /// Ids not among the document's tags are looked up among the filing indicators, and First
        /// throws if neither holds the id.
        /// </summary>
        public IXbrlFact FindFact(string factId) 
            => !_document.XbrlTags.Contains(factId) 
            ? FilingIndicators.First(x => x.Id == factId) 
            : _document.XbrlTags.FindFact(factId);

        /// <summary>
        /// Unlike FindFact, this has no fallback to filing indicators.
        /// </summary>
        public IEnumerable<IXbrlFact> GetFacts(IEnumerable<string> factIds) => factIds.Select(fi => _document.XbrlTags.FindFact(fi));

        public Option<FilingIndicatorFact> FindFilingIndicator(string xbrlValue)
            => FilingIndicators.TryFirst(fi => fi.XbrlValue == xbrlValue);

        /// <summary>
        /// Returns null when the anchor has no table reference id; when it has one but no filing
        /// indicator is associated with that table code, First throws.
        /// </summary>
        public FilingIndicatorFact TryFindFilingIndicatorByFact(IXbrlFact fact) 
            => FindTagAnchor(fact.Id)
                .TableReferenceId.ToOption()
                .FastMap(tri => FilingIndicators.First(f => f.IsAssociatedWithTable(_document.TableReferences.FindById(tri).TableCode)))
                .OrValue((FilingIndicatorFact)null);

        public ITagAnchor FindTagAnchor(string factId)
            => _document.XbrlTags.Find(factId).Into(t => _document.TagAnchors.Find(t.AnchorId));

        public XbrlUnit GetUnit(string unitRef) => _document.Units.First(x => x.Id == unitRef);

        public IEnumerable<XbrlPeriod> GetPeriods() => _document.Periods;

        /// <summary>
        /// A period missing from the cache yields an empty string rather than an exception.
        /// </summary>
        public string GetPeriodValueStringByPeriod(XbrlPeriod period)
            => _periodValueStringsByPeriod.TryGetValue(period, out var periodValueString) ? periodValueString : string.Empty;

        public IEnumerable<XbrlEntity> GetEntities() => _document.Entities;

        public Option<string> TryGetFootnoteContent(Option<string> footnoteId)
            => footnoteId.FastMap(fi => _document.XbrlFootnotes.Find(fi).Content);

        /// <summary>
        /// For each matching table, the full cell code is built from the table's sheet, row and
        /// column, and Choose keeps only the cells whose anchor exists in that table's cell cache.
        /// </summary>
        public IEnumerable<IXbrlFact> TryGetFactsByRcCode(string tableCode, string row, string column, Option<string> sheet)
            => FindMatchingTables(tableCode, sheet).SelectMany(t => new[] { TryGetFactByFullCellCode(t.TableCode, CellCodeStringHelper.GetCodesString(t.SheetCode, row, column, true)) }.Choose());

        /// <summary>
        /// An exact lookup happens only when both row and column are given; otherwise matching
        /// falls back to the table's cells by partial code.
        /// </summary>
        public IEnumerable<IXbrlFact> TryGetFactsByRcCode(string tableCode, Option<string> row, Option<string> column, Option<string> sheet) 
            => FindMatchingTables(tableCode, sheet).SelectMany(t => row.HasValue && column.HasValue
                ? new[] { TryGetFactByFullCellCode(t.TableCode, CellCodeStringHelper.GetCodesString(t.SheetCode, row.Value, column.Value, true)) }.Choose()
                : GetFactsFromTableByPartialRcCode(t, row, column));

        /// <summary>
        /// Anchors from every table reference with the given codes are turned into facts, with each
        /// duplicate group collapsed to one fact by ToFilteredFacts.
        /// </summary>
        public IEnumerable<IXbrlFact> GetReportedFacts(IEnumerable<string> tableCodes)
            => tableCodes.SelectMany(tc => _document.TableReferences.FindByTableCode(tc))
                    .SelectMany(tr => _document.TagAnchors.GetAnchorsByTableId(tr.ReferenceId))
                    .Into(ToFilteredFacts);

        /// <summary>
        /// A fact counts as reported if it is a filing indicator, a non-duplicate fact, or a member
        /// of a duplicate group.
        /// </summary>
        public bool IsReportedFact(IXbrlFact fact)
            => fact is FilingIndicatorFact || _factsById.ContainsKey(fact.Id) || _duplicateFactsMapper.Contains(fact.Id);

        public bool IsTableReported(string tableCode) => HasAnyReportedFact(tableCode);

        private IDictionary<string, IXbrlFact> CacheFactsById()
            => _factsWithoutDuplicate.ToDictionary(x => x.Id, StringComparer.Ordinal);

        public IEnumerable<string> GetDomainMemberNames(string hypercubeRole, string dimensionName, string memberName, XPathAxis axis)
            => _applicationTaxonomy.GetDomainMemberNames(hypercubeRole, dimensionName, memberName, axis);

        public ISet<string> GetElementNamesByHypercubeRole(string hypercubeRole) => _applicationTaxonomy.GetElementNamesByHypercubeRole(hypercubeRole);

        private static IDictionary<string, IReadOnlyCollection<IXbrlFact>> CacheFactsByName(IEnumerable<IXbrlFact> facts) =>
            facts.GroupBy(x => x.FactName).ToDictionary(g => g.Key, g => g.ToReadOnly(), StringComparer.Ordinal);

        private IDictionary<string, HashSet<IXbrlFact>> CacheFactsByExplicitDimensionValues() =>
            _facts.SelectMany(GetExplicitConstraintValuesWithFacts).GroupBy(cvwf => cvwf.Item1)
                .ToDictionary(g => g.Key, g => Enumerable.ToHashSet(g.Select(cvwf => cvwf.Item2)), StringComparer.Ordinal);

        /// <summary>
        /// Typed members are skipped here; any remaining kind must be explicit or choice, or the
        /// overload below throws.
        /// </summary>
        private static IEnumerable<(string,IXbrlFact)> GetExplicitConstraintValuesWithFacts(IXbrlFact fact)
            => fact.ScenarioContent
                .Where(dm => !(dm is TypedDomainMemberReference))
                .SelectMany(dm => GetExplicitConstraintValuesWithFacts(fact, dm));

        private static IEnumerable<(string,IXbrlFact)> GetExplicitConstraintValuesWithFacts(IXbrlFact fact, BaseDomainMemberReference domainMemberReference) {
            if (domainMemberReference is ExplicitDomainMemberReference explicitDimension) {
                return new[] { (explicitDimension.Dimension + explicitDimension.Member, fact) }.AsEnumerable();
            }

            if (domainMemberReference is ChoiceExplicitDomainMemberReference choiceDimension) {
                // A choice reference yields one key per member, so the fact is indexed under each
                // of them.
                return choiceDimension.Members.Select(m => (choiceDimension.Dimension + m, fact));
            }

            throw new ArgumentOutOfRangeException($"Unknown '{domainMemberReference.GetType().Name}' explicit domain member reference");
        }

        /// <summary>
        /// ToDictionary throws if the document lists two periods that are equal as keys.
        /// </summary>
        private IDictionary<XbrlPeriod, string> CachePeriodValueStringsByPeriod() =>
            _document.Periods.ToDictionary(p => p, p => $"{p.Type}{p.StartDate}{p.EndDate}");

        private static BaseDomainMemberReference FindDimension(IXbrlFact fact, string dimensionName) 
            => TryFindDimension(fact, dimensionName) ?? throw new InvalidOperationException($"Dimension '{dimensionName}' was not found");

        private static BaseDomainMemberReference TryFindDimension(IXbrlFact fact, string dimensionName) {
            // Returns the first scenario entry whose dimension matches ordinally, or null if there
            // is none.
            for (var i = 0; i < fact.ScenarioContent.Count; i++) {
                var dm = fact.ScenarioContent[i];
                if (string.Equals(dm.Dimension, dimensionName, StringComparison.Ordinal)) return dm;
            }
            return null;
        }

        /// <summary>
        /// With no sheet, every table with the code matches. With a sheet, only tables having a
        /// sheet-axis cell code equal to it ignoring case match.
        /// </summary>
        private IEnumerable<ITableReference> FindMatchingTables(string tableCode, Option<string> sheet) 
            => _document.TableReferences.FindByTableCode(tableCode).Where(t => sheet.MatchResult(sheetCode => t.CellCodes.Any(c => c.Axis == Axis.Sheet && string.Equals(c.Code, sheetCode, StringComparison.OrdinalIgnoreCase)), () => true));

        private Option<IXbrlFact> TryGetFactByFullCellCode(string tableCode, string cellCode)
            => GetAnchorsByCellCodeCache(tableCode).TryGetValue(cellCode, out var anchor) 
            ? FindFactAmongAllIncludingDuplicate(anchor.Id).Some() 
            : Option<IXbrlFact>.None();

        /// <summary>
        /// The indexer throws if the table code is not in the document's cell cache.
        /// </summary>
        private IDictionary<string, ITagAnchor> GetAnchorsByCellCodeCache(string tableCode)
            => _document.TableCellReferenceCache[tableCode];

        /// <summary>
        /// Ids absent from _factsById, which include duplicates, are resolved through the
        /// document's tags.
        /// </summary>
        private IXbrlFact FindFactAmongAllIncludingDuplicate(string factId) => !_factsById.TryGetValue(factId, out var fact) ? _document.XbrlTags.FindFact(factId) : fact;

        private IEnumerable<IXbrlFact> GetFactsFromTableByPartialRcCode(ITableReference table, Option<string> row, Option<string> column) {
            var cells = _document.TableCells.GetCellsByTableId(table.ReferenceId);

            // For typed-dimension tables given only a column, row codes are generated from 1 up to
            // the computed row count and each is looked up exactly.
            if (table.IsTypedDimensionDriven && !row.HasValue && column.HasValue) {
                return Enumerable.Range(1, GetVariableRowTableRowCount(table, cells.Count))
                        .Select(i => TryGetFactByFullCellCode(table.TableCode, CellCodeStringHelper.GetCodesString(table.SheetCode, CellCodeStringHelper.GetRowCode(i),
                            column.Value, true))).Choose();
            }

            // Otherwise, cells matching either the given column or the given row are returned, so
            // nothing matches when neither is given.
            return cells
                .Where(c => DoesMatchRowOrColumnCode(c, row, column))
                .Select(c => FindFactAmongAllIncludingDuplicate(c.Anchor.Id));
        }

        private int GetVariableRowTableRowCount(ITableReference table, int cellCount) {
            var tableDefinition = _applicationTaxonomy.TableDefinitions.First(td => td.DefinitionId == table.DefinitionId);
            // For example, 10 columns with offset 2 and 1 blocked leave 7 data columns, and 21
            // cells give 3 rows. Integer division drops a partial row, and zero data columns
            // throws DivideByZeroException.
            var columnCount = tableDefinition.Columns - tableDefinition.ColumnOffset - tableDefinition.BlockedColumnIndices.Count;
            return cellCount / columnCount;
        }

        private static bool DoesMatchRowOrColumnCode(ITableDataCellItem cell, Option<string> row, Option<string> column) =>
            column.HasValue && cell.CellCodes.GetColumnCodeDisplayValue() == column.Value ||
            row.HasValue && cell.CellCodes.GetRowCodeDisplayValue() == row.Value;

        private IEnumerable<IXbrlFact> ToFilteredFacts(IEnumerable<ITagAnchor> tagAnchors) {
            // Records the duplicate representatives already yielded, so each group appears once
            // even when several of its anchors are listed.
            var duplicateFacts = new HashSet<IXbrlFact>();
            foreach (var anchor in tagAnchors) {
                if (_factsById.TryGetValue(anchor.Id, out var fact)) {
                    yield return fact;
                    continue;
                }

                // Anchors with neither a non-duplicate fact nor a group representative are
                // dropped.
                var dupFact = _duplicateFactsMapper.TryGetSingleFactRepresentingGroup(anchor.Id);
                if (dupFact != null && !duplicateFacts.Contains(dupFact)) {
                    duplicateFacts.Add(dupFact);
                    yield return dupFact;
                }
            }
        }

        /// <summary>
        /// A table missing from the cache, or whose anchors are all duplicates or unknown ids,
        /// counts as not reported.
        /// </summary>
        private bool HasAnyReportedFact(string tableCode) => _document.TableCellReferenceCache.TryGetValue(tableCode, out var cells)
                && cells.Values.Any(x => _factsById.ContainsKey(x.Id));

        private readonly IReadOnlyList<IXbrlFact> _facts;
        private readonly IReadOnlyList<IXbrlFact> _factsWithoutDuplicate;
        private readonly IDictionary<string, IXbrlFact> _factsById;
        private readonly IDictionary<string, IReadOnlyCollection<IXbrlFact>> _factsByName;
        private readonly IDictionary<string, IReadOnlyCollection<IXbrlFact>> _factsWithoutDuplicateByName;
        private readonly IDictionary<string, HashSet<IXbrlFact>> _factsByExplicitDimensionValues;
        private readonly IDictionary<XbrlPeriod, string> _periodValueStringsByPeriod;
        private readonly DuplicateFactsMapper _duplicateFactsMapper;
        private readonly ApplicationTaxonomy _applicationTaxonomy;
        private readonly IRatDocument _document;
        private readonly IFactValuesService _factValuesService;

        private static readonly ISet<IXbrlFact> EmptyFactSet = new HashSet<IXbrlFact>();
    }
}
