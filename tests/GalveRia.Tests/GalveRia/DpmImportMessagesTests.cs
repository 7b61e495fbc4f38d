using Data;
using Unity;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// A DPM template import reports each rejected row in the messages panel through
    /// TablesImportRowValidationDataFormatter, registered in MainModule under its internal
    /// interface: a problem with an SQL row's dimensions names the cell and then the message, any
    /// other names the data cell and the message.
    /// </summary>
    public class DpmImportMessagesTests
    {
        [Fact]
        public void Rejected_rows_are_reported_with_their_cell_and_message()
        {
            var formatter = new UnityContainer().Resolve(DialogViewModels.Type("GalveRia.DpmServices.TablesImportRowValidationDataFormatter"), null);

            string Message(TablesImportRowValidationData data) =>
                (string)JoinedModules.Call(formatter, "GalveRia.DpmServices.ITablesImportRowValidationDataFormatter", "GetMessage", data);

            var dimension = Message(new TablesImportRowSqlDimensionValidationData("Row = 3, Column = C0010", "Unknown member 'XX'"));
            var value = Message(new TablesImportRowValidationData("B7", "Not a number"));

            Assert.StartsWith("Dimensions: Row = 3, Column = C0010", dimension);
            Assert.EndsWith(" Unknown member 'XX'", dimension);
            Assert.StartsWith("Data: B7", value);
            Assert.Contains("Not a number", value);
        }
    }
}
