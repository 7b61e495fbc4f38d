using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Data;
using Data.Interfaces;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// A DPM table's Excel sheet is named by its table code and its Z dimension names. Tables of
    /// one code whose typed Z names give the same sheet name are told apart by TaggingHelper,
    /// which shares the room left among the typed names and ends each with the table's counter.
    /// </summary>
    public class ExcelSheetNamesTests
    {
        private sealed class Table : ITableEditor
        {
            public ITableReference Reference { get; set; }
            public ITableLayoutDefinition Definition { get; set; }
            public IReadOnlyCollection<ITableDataCellItem> Cells => null;
            public List<string> TypedDimensionHeaderIds => null;
            public ICommand ApplyDataTagToSelection => null;
            public void ForceRefresh() { }
            public void RefreshCellValues(IEnumerable<string> anchorIds) { }
            public void OnSelectCell(List<string> anchorIds) { }
            public void OnSelectCell(List<string> anchorIds, bool scrollToCells) { }
            public bool IsTypedDimensionalAndAllManualTable() => false;
        }

        [Fact]
        public void Typed_names_shorter_than_their_share_still_give_distinct_sheet_names()
        {
            var sheets = new Dictionary<ITableEditor, DPMTableToExcelSheetInfo>();
            for (var i = 0; i < 2; i++)
            {
                var info = new DPMTableToExcelSheetInfo("T_01", 2);
                info.AddZTypedDimensionName(0, "AB");
                info.AddZTypedDimensionName(1, "C");
                sheets.Add(new Table(), info);
            }

            var getFinalSheetNames = DialogViewModels.Type("GalveRia.TaggingInfrastructure.TaggingHelper")
                .GetMethod("GetFinalSheetNames", BindingFlags.NonPublic | BindingFlags.Static);
            var names = (IDictionary<ITableEditor, DPMTableToExcelSheetInfo>)JoinedModules.Invoke(getFinalSheetNames, null, new object[] { sheets });

            Assert.Equal(new[] { "T_01(A1,1)", "T_01(A2,2)" }, names.Values.Select(info => info.SheetName).ToArray());
        }
    }
}
