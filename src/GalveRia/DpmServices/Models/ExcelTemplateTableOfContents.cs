/*
 * Records which table each template sheet holds. The list is built from given entries, grows
 * through AddEntry and is searched by sheet name. Entries are value objects compared by both
 * names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalveRia.DpmServices.Models
{
    public sealed class ExcelTemplateTableOfContents
    {
        /// <summary>
        /// Private copy made by ToList, so later changes to the source sequence do not reach it; a
        /// null sequence throws ArgumentNullException.
        /// </summary>
        private readonly List<ExcelTemplateTableOfContentsEntry> _entries;

        public ExcelTemplateTableOfContents()
            : this(Enumerable.Empty<ExcelTemplateTableOfContentsEntry>())
        {
        }

        public ExcelTemplateTableOfContents(IEnumerable<ExcelTemplateTableOfContentsEntry> entries)
        {
            _entries = entries.ToList();
        }

        /// <summary>
        /// A read-only wrapper over the live list, so entries added later show up in a view taken
        /// earlier.
        /// </summary>
        public IReadOnlyCollection<ExcelTemplateTableOfContentsEntry> Entries => _entries.AsReadOnly();

        /// <summary>
        /// Duplicates are not checked, so one sheet name can appear more than once.
        /// </summary>
        public void AddEntry(string sheetName, string tableName)
        {
            _entries.Add(new ExcelTemplateTableOfContentsEntry(sheetName, tableName));
        }

        /// <summary>
        /// Returns the first entry whose sheet name matches ignoring case, or null when none does.
        /// For example, "sheet1" finds an entry stored as "Sheet1".
        /// </summary>
        public ExcelTemplateTableOfContentsEntry TryFindEntry(string sheetName)
        {
            return _entries.FirstOrDefault(e => string.Equals(e.SheetName, sheetName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public sealed class ExcelTemplateTableOfContentsEntry : IEquatable<ExcelTemplateTableOfContentsEntry>
    {
        public ExcelTemplateTableOfContentsEntry(string sheetName, string tableName)
        {
            SheetName = sheetName;
            TableName = tableName;
        }

        public string SheetName { get; }

        public string TableName { get; }

        public override bool Equals(object obj) => Equals(obj as ExcelTemplateTableOfContentsEntry);

        /// <summary>
        /// Unlike TryFindEntry, equality compares both names with case-sensitive ordinal matching,
        /// so "Sheet1" and "sheet1" entries are not equal.
        /// </summary>
        public bool Equals(ExcelTemplateTableOfContentsEntry other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return string.Equals(SheetName, other.SheetName) && string.Equals(TableName, other.TableName);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the two name hashes; unchecked lets the multiply by 397 wrap on
                // overflow instead of throwing.
                return (SheetName.GetHashCode() * 397) ^ TableName.GetHashCode();
            }
        }

        public static bool operator ==(
            ExcelTemplateTableOfContentsEntry left,
            ExcelTemplateTableOfContentsEntry right)
        {
            // The static object.Equals handles null on either side before calling the overridden
            // Equals.
            return Equals(left, right);
        }

        public static bool operator !=(
            ExcelTemplateTableOfContentsEntry left,
            ExcelTemplateTableOfContentsEntry right)
        {
            return !Equals(left, right);
        }
    }
}
