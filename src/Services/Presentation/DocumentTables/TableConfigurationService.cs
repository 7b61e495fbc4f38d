/*
 * Formats a DevExpress table from a TableConfiguration: it picks the indented or plain table style
 * and the indent, gives every column a preferred width, then sets the table's own width. Columns
 * are classed by index into a description column, an optional note column and data object columns.
 * The index pair comes from the configuration, based on the column count of the first row. The
 * style must be applied before the column widths, because the description width calculation
 * subtracts the table indent that the style step sets.
 */
namespace Services.Presentation.DocumentTables
{
    using Common.DevExpressExtensions;
    using Common.Extensions;
    using DevExpress.XtraRichEdit.API.Native;
    using global::Services.Presentation.Contracts.DocumentTables;
    using SuccincT.Options;

    internal sealed class TableConfigurationService : ITableConfigurationService
    {
        public void ApplyConfiguration(Document document, Table table, TableConfiguration tableConfiguration)
        {
            // The column count is read once from the first row and drives the index classification
            // for all rows.
            var numberOfColumns = table.FirstRow.Cells.Count;

            SetStyleForTable(document, table, tableConfiguration);
            SetTableColumnsWidth(document, table, tableConfiguration, numberOfColumns);
            SetTableWidth(table, tableConfiguration);
        }

        private static void SetStyleForTable(Document document, Table table, TableConfiguration configuration)
        {
            var tableStyle = configuration.ShouldIndentTable ? "Table (i)" : "Table";
            table.Style = document.TableStyles[tableStyle];
            table.Indent = configuration.ShouldIndentTable ? configuration.Indentation : 0;
        }

        private static void SetTableColumnsWidth(Document document, Table table, TableConfiguration configuration, int columnCount)
        {
            var (descriptionColumnIndex, noteColumnIndex) = configuration.GetDescriptionWithNoteColumnIndices(columnCount);

            var noteColumnWidth = noteColumnIndex == -1 ? 0 : configuration.GetNoteColumnWidth();

            var numberOfDataObjectColumns = columnCount - (noteColumnIndex == -1 ? 1 : 2);
            // The count is clamped so that a table with fewer columns than the description and
            // note columns need never gives a negative count.
            numberOfDataObjectColumns = numberOfDataObjectColumns > 0 ? numberOfDataObjectColumns : 0;

            var (descriptionColumnWidthType, widthOption) = GetDescriptionColumnWidth(
                    document,
                    table,
                    configuration,
                    noteColumnWidth,
                    numberOfDataObjectColumns);

            foreach (var row in table.Rows)
            {
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    var cell = row.Cells[i];

                    if (i == descriptionColumnIndex)
                    {
                        cell.PreferredWidthType = descriptionColumnWidthType;
                        // A width is written only when one is present. With Auto, the cell's
                        // existing preferred width is left as it was.
                        widthOption.MatchExec(pw => cell.PreferredWidth = pw);
                    }
                    else
                    {
                        cell.PreferredWidthType = WidthType.Fixed;
                        // Every other column gets a fixed width: the note width at the note index,
                        // otherwise the shared data object width.
                        cell.PreferredWidth = (i == noteColumnIndex) ? noteColumnWidth : configuration.DataObjectColumnWidth;
                    }
                }
            }
        }

        private static (WidthType descriptionColumnWidthType, Option<float> widthOption) GetDescriptionColumnWidth(
            Document document,
            Table table,
            TableConfiguration configuration,
            float noteColumnWidth,
            int dataObjectColumnCount)
        {
            if (configuration.ShouldSetFixedWidthForDescriptionColumn)
            {
                return (WidthType.Fixed, configuration.DescriptionColumnWidth);
            }

            if (!configuration.ShouldIndentTable)
            {
                // Unindented tables leave the description column auto-sized, and SetTableWidth
                // stretches the table itself to full width.
                return (WidthType.Auto, Option<float>.None());
            }

            // The available width is taken from the section that holds the table.
            var section = document.GetSection(table.Range.Start);
            // The usable width is the section width less both margins and the table indent.
            var sectionWidth = section.GetSectionWidth() - section.Margins.Left - section.Margins.Right - table.Indent;

            var onlyDataColumnWidth = noteColumnWidth + (configuration.DataObjectColumnWidth * dataObjectColumnCount);
            // Example: a section width of 600, margins of 72 each and an indent of 36 give 420.
            // With a note column of 60 and two data columns of 80, that leaves 420 - 220 = 200 for
            // the description column.
            var descriptionColumnWidth = sectionWidth - onlyDataColumnWidth;

            // If the fixed columns already take all the space, a non-positive result falls back to
            // auto width rather than a zero or negative fixed width.
            return descriptionColumnWidth > 0
                ? (WidthType.Fixed, descriptionColumnWidth)
                : (WidthType.Auto, Option<float>.None());
        }

        private static void SetTableWidth(Table table, TableConfiguration configuration)
        {
            if (configuration.ShouldIndentTable)
            {
                // Indented tables get no preferred width, so their width follows from the column
                // widths set above.
                table.PreferredWidthType = WidthType.None;
                table.PreferredWidth = 0; // ignored
                return;
            }

            table.PreferredWidthType = WidthType.FiftiethsOfPercent;
            // 5000 fiftieths of a percent is 100 percent, so the table spans the full available
            // width.
            table.PreferredWidth = 5000;
        }
    }
}
