using System.Linq;
using FlexCel.XlsAdapter;
using GalveRia.DpmServices;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// Updating a DPM import template reads its "TOC" sheet: sheet names in column 2 and table
    /// codes in column 3 from row 4 down, rows missing either left out, and the caller's active
    /// sheet kept; reordering follows the workbook's sheets and drops sheets with no entry.
    /// </summary>
    public class ExcelTemplateTableOfContentsServiceTests
    {
        [Fact]
        public void Parse_reads_the_toc_rows_and_reorder_follows_the_workbook_sheets()
        {
            var file = new XlsFile();
            file.NewFile(3);
            file.ActiveSheet = 1;
            file.SheetName = "TOC";
            file.SetCellValue(1, 2, "Table of contents");
            file.SetCellValue(4, 2, "F 02.00");
            file.SetCellValue(4, 3, "F_02.00");
            file.SetCellValue(5, 2, "F 01.01");
            file.SetCellValue(5, 3, "F_01.01");
            file.SetCellValue(6, 2, "no code");
            file.ActiveSheet = 2;
            file.SheetName = "F 01.01";
            file.ActiveSheet = 3;
            file.SheetName = "F 02.00";

            var service = new ExcelTemplateTableOfContentsService();
            var toc = service.Parse(file);

            Assert.Equal(3, file.ActiveSheet);
            Assert.Equal(new[] { "F 02.00", "F 01.01" }, toc.Entries.Select(e => e.SheetName));
            Assert.Equal("F_01.01", toc.TryFindEntry("f 01.01").TableName);

            var reordered = service.Reorder(toc, file);

            Assert.Equal(new[] { "F_01.01", "F_02.00" }, reordered.Entries.Select(e => e.TableName));
        }
    }
}
