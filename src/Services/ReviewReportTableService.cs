/*
 * Builds styled tables in a DevExpress rich-edit document for a review report. InitializeDocument
 * must be called first, since every other method works on the stored document field. Both table
 * creators insert a one-row, fixed-layout table sized to the section, apply borders, colours and
 * font size, then pass the table to the spacing correction service. The remaining methods fill
 * header and body rows with text and row styles, relying on the caller to pass at least as many
 * values as the row has cells.
 */
using System;
using System.Drawing;
using Common.DevExpressExtensions;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Contracts;
using Services.Presentation.Contracts;

namespace Services
{
    internal sealed class ReviewReportTableService : IReviewReportTableService
    {
        private readonly ISpacingCorrectionService _spacingCorrectionService;
        private Document _document;
        /// <summary>
        /// Accent colour shared by the default table's outer and horizontal borders and its
        /// header-row background.
        /// </summary>
        private readonly Color _raBlueColor = ColorTranslator.FromHtml("#FF0072B5");

        public ReviewReportTableService(ISpacingCorrectionService spacingCorrectionService)
        {
            Ensure.That(spacingCorrectionService, nameof(spacingCorrectionService)).IsNotNull();

            _spacingCorrectionService = spacingCorrectionService;
        }

        public void InitializeDocument(Document document)
        {
            _document = document;
        }

        public Table InsertDefaultTable(int positionToInsert, int columnCount)
        {
            Table table = InsertTableIntoPosition(positionToInsert, columnCount);
            
            SetDefaultTableBorder(table.Borders.Left);
            SetDefaultTableBorder(table.Borders.Right);
            SetDefaultTableBorder(table.Borders.Top);
            SetDefaultTableBorder(table.Borders.Bottom);
            SetDefaultTableBorder(table.Borders.InsideHorizontalBorder);
            // Only the vertical lines between cells are hidden; the outer frame and row separators
            // keep the accent border.
            table.Borders.InsideVerticalBorder.LineStyle = TableBorderLineStyle.None;

            // The first row acts as the header: white text here, accent background in the loop
            // below.
            CharacterProperties cp = _document.BeginUpdateCharacters(table.FirstRow.Range);
            cp.ForeColor = Color.White;
            _document.EndUpdateCharacters(cp);

            foreach (TableCell cell in table.FirstRow.Cells)
            {
                cell.BackgroundColor = _raBlueColor;
            }
            
            SetFontSizeInRange(table.Range, 9);

            // The range is extended by one character so the paragraph right after the table is
            // included as well; page breaks before each of these paragraphs are cleared.
            foreach (Paragraph p in _document.Paragraphs.Get(_document.CreateRange(table.Range.Start, table.Range.Length + 1)))
            {
                p.PageBreakBefore = false;
            }
            _spacingCorrectionService.FixSpacingsInsideTables(_document, _document, table);
            return table;
        }

        public Table InsertReportDetailsTable(int positionToInsert, int columnCount)
        {
            Table table = InsertTableIntoPosition(positionToInsert, columnCount);

            table.Borders.Left.LineStyle = table.Borders.Right.LineStyle = table.Borders.Top.LineStyle = table.Borders.Bottom.LineStyle =
                table.Borders.InsideHorizontalBorder.LineStyle = table.Borders.InsideVerticalBorder.LineStyle = TableBorderLineStyle.None;

            // The table still holds only its initial row here, so only that row gets the grey
            // first cell and black last cell; rows appended later are not coloured by this loop.
            foreach (TableRow row in table.Rows)
            {
                CharacterProperties firstCellStyle = _document.BeginUpdateCharacters(row.FirstCell.Range);
                firstCellStyle.ForeColor = Color.Gray;
                _document.EndUpdateCharacters(firstCellStyle);

                CharacterProperties lastCellStyle = _document.BeginUpdateCharacters(row.LastCell.Range);
                lastCellStyle.ForeColor = Color.Black;
                _document.EndUpdateCharacters(lastCellStyle);
            }
            SetFontSizeInRange(table.Range, 11);

            _spacingCorrectionService.FixSpacingsInsideTables(_document, _document, table);

            return table;
        }

        public void SetColumnWidths(TableCellCollection cells, params int[] widths)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                // Widths are given in whole percent and stored in fiftieths of a percent, e.g. 25
                // becomes 1250; widths needs an entry for every cell or indexing throws.
                cells[i].PreferredWidthType = WidthType.FiftiethsOfPercent;
                cells[i].PreferredWidth = widths[i]*50;
            }
        }

        public TableRow FillHeaderRow(Table table, params string[] values)
        {
            // Loops over the header cells, so extra values are ignored and fewer values than cells
            // throws.
            for (int i = 0; i < table.FirstRow.Cells.Count; i++)
            {
                _document.InsertText(table.FirstRow.Cells[i].Range.Start, values[i]);
            }

            return table.FirstRow;
        }

        public void InsertMessageRow(Table table, string message)
        {
            TableRow tableRow = table.Rows.Append();
            foreach (TableCell cell in tableRow.Cells)
            {
                cell.PreferredWidthType = WidthType.Auto;
            }

            // Merges the first through last cell of the new row so the message fills one cell
            // across the table; the text goes in at the row start, inside that merged cell, and
            // its paragraph is then centred.
            table.MergeCells(table[tableRow.Index, 0], table[tableRow.Index, tableRow.Cells.Count - 1]);

            _document.InsertText(tableRow.Range.Start, message);
            SetDefaultCellsStyle(tableRow);
            _document.Paragraphs.Get(tableRow.Range.Start).Alignment = ParagraphAlignment.Center;
        }
        
        public TableRow AddTableRowWithValues(Table table, params string[] values)
        {
            TableRow tableRow = table.Rows.Append();

            // Same rule as the header row: one value per cell, extras ignored, too few throws.
            for (int i = 0; i < tableRow.Cells.Count; i++)
            {
                _document.InsertText(tableRow.Cells[i].Range.Start, values[i]);
            }

            return tableRow;
        }

        public void AddDefaultStyleTableRowWithValues(Table table, params string[] values)
        {
            TableRow tableRow = AddTableRowWithValues(table, values);
            SetDefaultCellsStyle(tableRow);
        }

        private Table InsertTableIntoPosition(int positionToInsert, int columnCount)
        {
            DocumentPosition documentPosition = _document.CreatePosition(positionToInsert);

            // Created with one row and fixed column widths; further rows come from Rows.Append.
            Table table = _document.Tables.Create(documentPosition, 1, columnCount, AutoFitBehaviorType.FixedColumnWidth);

            Section currentSection = _document.GetSection(documentPosition);
            table.Style = _document.TableStyles["Table"];
            // Table width is the section width minus the left and right margins plus the table's
            // left and right cell padding, e.g. 600 - (50 + 50) + (5 + 5) = 510, so the table
            // exceeds the text area by its padding.
            float PaddingFullWidth = currentSection.Margins.Left + currentSection.Margins.Right;
            float cellPaddingFullWidth = table.LeftPadding + table.RightPadding;
            float tableWidth = currentSection.GetSectionWidth() - PaddingFullWidth + cellPaddingFullWidth;
            table.SetPreferredWidth(tableWidth, WidthType.Fixed);
            table.TableLayout = TableLayoutType.Fixed;
            
            return table;
        }
        
        private void SetDefaultTableBorder(TableBorder tableBorder)
        {
            tableBorder.LineColor = _raBlueColor;
            tableBorder.LineStyle = TableBorderLineStyle.Single;
            tableBorder.LineThickness = 0.5f;
        }

        private void SetFontSizeInRange(DocumentRange range, float fontSize)
        {
            CharacterProperties cp = _document.BeginUpdateCharacters(range);
            cp.FontSize = fontSize;
            _document.EndUpdateCharacters(cp);
        }

        /// <summary>
        /// Black text on white cells, used for message rows and default body rows.
        /// </summary>
        private void SetDefaultCellsStyle(TableRow row)
        {
            CharacterProperties cp = _document.BeginUpdateCharacters(row.Range);
            cp.ForeColor = Color.Black;
            _document.EndUpdateCharacters(cp);
            foreach (TableCell cell in row.Cells)
            {
                cell.BackgroundColor = Color.White;
            }
        }
    }
}
