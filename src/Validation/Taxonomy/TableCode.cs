/*
 * A value-equal pair of table and sheet, usable as a dictionary key; the one-argument constructor
 * uses an empty sheet.
 */
using System;
using EnsureThat;

namespace Validation.Taxonomy
{
    internal sealed class TableCode : IEquatable<TableCode>
    {
        public TableCode(string table)
            : this(table, string.Empty)
        {
        }

        public TableCode(string table, string sheet)
        {
            Ensure.That(table, "table")
                .IsNotNullOrWhiteSpace();

            Ensure.That(sheet, "sheet")
                .IsNotNull();

            Table = table;
            Sheet = sheet;
        }

        public string Table { get; }
        public string Sheet { get; }

        public bool Equals(TableCode other)
        {
            // For a null other, both right-hand sides are null, and since Table is never null or
            // blank, the result is false.
            return Table == other?.Table && Sheet == other?.Sheet;
        }

        public override bool Equals(object other)
        {
            return Equals(other as TableCode);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so the table hash is scaled by 397 before the
            // sheet hash is mixed in; equal codes give equal hashes, as Equals requires.
            return Table.GetHashCode() * 397 ^ Sheet.GetHashCode();
        }
    }
}
