/*
 * Bundles the layout choices for one table: the flags and widths passed in, plus an indentation
 * read once from the table settings. Column indices and the note column width are not stored; each
 * call forwards to the settings object.
 */
using Data;
using EnsureThat;

namespace Services.Presentation.Contracts.DocumentTables
{
    public sealed class TableConfiguration
    {
        private readonly ITableSettings _tableSettings;

        public TableConfiguration(ITableSettings tableSettings, bool shouldIndentTable, bool hasNoteColumn,
            bool shouldSetFixedWidthForDescriptionColumn, float descriptionColumnWidth, float dataObjectColumnWidth)
        {
            // A null settings object is rejected here, since Indentation is read from it right
            // away and both methods delegate to it.
            Ensure.That(tableSettings, nameof(tableSettings)).IsNotNull();
            _tableSettings = tableSettings;
            ShouldIndentTable = shouldIndentTable;
            // The settings' indentation is cast to float and fixed at construction, because the
            // property has only a getter.
            Indentation = (float) tableSettings.Indentation;
            HasNoteColumn = hasNoteColumn;
            ShouldSetFixedWidthForDescriptionColumn = shouldSetFixedWidthForDescriptionColumn;
            DescriptionColumnWidth = descriptionColumnWidth;
            DataObjectColumnWidth = dataObjectColumnWidth;
        }

        public bool ShouldIndentTable { get; }

        public float Indentation { get; }

        public bool HasNoteColumn { get; }

        public bool ShouldSetFixedWidthForDescriptionColumn { get; }

        public float DescriptionColumnWidth { get; }

        public float DataObjectColumnWidth { get; }

        public (int descriptionColumnIndex, int noteColumnIndex) GetDescriptionWithNoteColumnIndices(int cellCount)
        {
            return _tableSettings.GetDescriptionWithNoteColumnIndices(HasNoteColumn, cellCount);
        }

        public float GetNoteColumnWidth()
        {
            return _tableSettings.GetNoteColumnWidth();
        }
    }
}
