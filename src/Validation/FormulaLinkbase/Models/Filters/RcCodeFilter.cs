/*
 * Looks up facts in the document by table code, row and column codes and an optional sheet,
 * ignoring the incoming facts. A single row and column are passed through as options. When either
 * list has more than one entry, every row and column combination is looked up and the results are
 * concatenated.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Common.Extensions;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class RcCodeFilter : FactFilterBase
    {
        private readonly string _tableCode;
        private readonly IReadOnlyCollection<string> _rows;
        private readonly IReadOnlyCollection<string> _columns;
        private readonly Option<string> _sheet;

        public RcCodeFilter(string tableCode, IEnumerable<string> rows, IEnumerable<string> columns, string sheet)
            : base(false)
        {
            _tableCode = tableCode;
            _rows = rows.ToReadOnly();
            _columns = columns.ToReadOnly();
            // AsStringOption turns the sheet string into an option, so lookups can carry a sheet
            // or none.
            _sheet = sheet.AsStringOption();
        }

        public override IEnumerable<IXbrlFact> Filter(
            IEnumerable<IXbrlFact> facts,
            AspectCoveringContext c,
            FactFilteringContext context)
        {
            return _rows.Count > 1 || _columns.Count > 1
                ? TryGetFactsByRcCodes(context)
                : TryGetFactsByRcCode(context);
        }

        private IEnumerable<IXbrlFact> TryGetFactsByRcCode(FactFilteringContext context)
        {
            // Reached only when each list holds at most one code; TrySingle hands that code on as
            // an option.
            return context.Document.TryGetFactsByRcCode(_tableCode, _rows.TrySingle(), _columns.TrySingle(), _sheet);
        }

        private IEnumerable<IXbrlFact> TryGetFactsByRcCodes(FactFilteringContext context)
        {
            // For example, rows r1 and r2 with column c1 give the pairs r1 with c1 and r2 with c1,
            // so two lookups.
            return new[]
            {
                _rows,
                _columns
            }.CartesianProduct().SelectMany(rc => TryGetFactsByRcCode(context, rc));
        }

        private IEnumerable<IXbrlFact> TryGetFactsByRcCode(FactFilteringContext context, IEnumerable<string> rowAndColumn)
        {
            var items = rowAndColumn.ToList();
            // First() is passed as the row and Last() as the column of the pair.
            return context.Document.TryGetFactsByRcCode(_tableCode, items.First(), items.Last(), _sheet);
        }
    }
}
