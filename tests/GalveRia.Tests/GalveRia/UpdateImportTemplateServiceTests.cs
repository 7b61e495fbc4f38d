using System.Linq;
using System.Reflection;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using GalveRia.DpmServices;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// Updating a DPM import template moves the "_Old" copies of invalid sheets behind "Fact List"
    /// by editing the saved workbook with the Open XML SDK (each inserted right after it, so they
    /// end up in reverse order), and a sheet-scoped name stays on the sheet it belonged to.
    /// </summary>
    public class UpdateImportTemplateServiceTests
    {
        [Fact]
        public void Old_sheets_move_behind_the_fact_list_and_keep_their_names()
        {
            var file = new XlsFile();
            file.NewFile(7);
            var names = new[] { "Cover Page", "TOC", "Fact List", "A", "A_Old", "B", "B_Old" };
            for (var i = 0; i < names.Length; i++)
            {
                file.ActiveSheet = i + 1;
                file.SheetName = names[i];
            }

            foreach (var sheet in new[] { "A_Old", "B" })
            {
                file.SetNamedRange(new TXlsNamedRange
                {
                    Name = "_ImportRangeStart",
                    NameSheetIndex = file.GetSheetIndex(sheet),
                    RangeFormula = $"='{sheet}'!$A$1"
                });
            }

            var move = typeof(UpdateImportTemplateService).GetMethod(
                "MoveOldTablesAfterFactList", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(XlsFile) }, null);
            var moved = (XlsFile)move.Invoke(null, new object[] { file });

            Assert.Equal(
                new[] { "Cover Page", "TOC", "Fact List", "B_Old", "A_Old", "A", "B" },
                Enumerable.Range(1, moved.SheetCount).Select(moved.GetSheetName));
            Assert.Equal("='A_Old'!$A$1", moved.GetNamedRange("_ImportRangeStart", moved.GetSheetIndex("A_Old")).RangeFormula);
            Assert.Equal("='B'!$A$1", moved.GetNamedRange("_ImportRangeStart", moved.GetSheetIndex("B")).RangeFormula);
        }
    }
}
