using Controls.TableEditor;
using Data;
using Xunit;

namespace GalveRia.Tests.ControlsTableEditor
{
    /// <summary>
    /// The table editor's cell services as TableEditorModule registers them (their interfaces are
    /// internal, so they are resolved and called by name): which layout cells are headers and which
    /// are data, and the rules a cell must keep. The converters build header and row view models
    /// (their base reads Application.Current), so Mono can't follow the grid's content further.
    /// </summary>
    public class TableEditorModuleTests
    {
        private const string Filter = "Controls.TableEditor.Interfaces.ICellFilterService";
        private const string Validator = "Controls.TableEditor.Interfaces.ICellValidatorService";

        private static object Resolve(string name)
        {
            var container = JoinedModules.CreateContainer();
            JoinedModules.Initialize(new TableEditorModule(container));
            return JoinedModules.ResolveInternal(container, name);
        }

        [Fact]
        public void CellsAboveTheRowOffsetAreHeadersAndDataPointsBelowItAreDataBothRightOfTheColumnOffset()
        {
            var filter = Resolve(Filter);
            var table = new TableLayoutDefinition();
            table.XAxis.Add(new TableHeaderDefinition());
            table.YAxis.Add(new TableHeaderDefinition());

            bool Is(string kind, int x, int y, bool isDataPoint) =>
                (bool)JoinedModules.Call(filter, Filter, kind, new TableCellData { X = x, Y = y, IsDataPoint = isDataPoint }, table);

            Assert.True(Is("IsHeaderCell", 1, 0, false));
            Assert.False(Is("IsHeaderCell", 0, 0, false));
            Assert.False(Is("IsHeaderCell", 1, 1, false));
            Assert.True(Is("IsDataCell", 1, 1, true));
            Assert.False(Is("IsDataCell", 1, 1, false));
            Assert.False(Is("IsDataCell", 1, 0, true));
            Assert.False(Is("IsDataCell", 0, 1, true));
        }

        [Fact]
        public void AHeaderCellWithMoreThanOneAdditionalLabelOrInTheHiddenColumnOrOffTheGridIsRefused()
        {
            var validator = Resolve(Validator);

            string Refusal(string kind, TableCellData cell) =>
                Record.Exception(() => JoinedModules.Call(validator, Validator, kind, cell))?.Message;

            var header = new TableCellData { X = 1 };
            header.Labels.Add("Amount");
            header.Labels.Add("EUR");
            Assert.Null(Refusal("ValidateHeaderCell", header));
            header.Labels.Add("thousands");
            Assert.Equal("Two or more additional labels are not supported yet.", Refusal("ValidateHeaderCell", header));
            Assert.StartsWith("Variable row table header cells should not have X == 0", Refusal("ValidateHeaderCell", new TableCellData()));
            Assert.Equal("Y cannot be less than 0", Refusal("ValidateHeaderCell", new TableCellData { X = 1, Y = -1 }));
            Assert.StartsWith("Variable row table data cells should not have X == 0", Refusal("ValidateDataCell", new TableCellData { Y = -1 }));
            Assert.Null(Refusal("ValidateDataCell", new TableCellData { X = 1, Y = -1 }));
        }
    }
}
