/*
 * Pairs a count of significant decimals with per-table precisions.
 */
using System.Collections.Generic;
using Common.Extensions;
using EnsureThat;

namespace Data
{
    public sealed class Precision
    {
        public uint SignificantDecimals { get; }
        public IReadOnlyCollection<TablePrecision> Tables { get; }

        public Precision(int significantDecimals, IEnumerable<TablePrecision> tables)
        {
            // This is checked before the uint cast, since -1 would otherwise become 4294967295.
            Ensure.That(significantDecimals, nameof(significantDecimals)).IsGte(0);
            Ensure.That(tables, nameof(tables)).IsNotNull();

            SignificantDecimals = (uint)significantDecimals;
            Tables = tables.ToReadOnly();
        }
    }
}
