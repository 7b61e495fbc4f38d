/*
 * Pairs a precision code with its column codes and cannot be changed after construction;
 * EnsureThat rejects a blank code or a null column list, and the column codes are stored as a
 * read-only collection.
 */
using System.Collections.Generic;
using Common.Extensions;
using EnsureThat;

namespace Data
{
    public sealed class TablePrecision
    {
        public TablePrecision(string code, IEnumerable<string> columnCodes)
        {
            Ensure.That(code, nameof(code)).IsNotNullOrWhiteSpace();
            Ensure.That(columnCodes, nameof(columnCodes)).IsNotNull();

            Code = code;
            ColumnCodes = columnCodes.ToReadOnly();
        }

        public string Code { get; }

        public IReadOnlyCollection<string> ColumnCodes { get; }
    }
}
