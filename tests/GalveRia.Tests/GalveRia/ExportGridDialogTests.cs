using System.Reflection;
using System.Runtime.Serialization;
using Common;
using Common.Enums;
using Common.Events;
using Data;
using Prism.Events;
using Xunit;
using static GalveRia.Tests.GalveRia.DialogViewModels;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The grid export dialog hands the chosen format to the grid's export behaviour through
    /// RadGridViewExportEvent; the behaviour writes Html, Csv, Xls, Xlsx, Pdf and ExcelML.
    /// </summary>
    public class ExportGridDialogTests
    {
        [Fact]
        public void Word_export_hands_the_behaviour_html_under_the_doc_extension()
        {
            var eventAggregator = new EventAggregator();
            var type = Type("GalveRia.ExportGridDialog.ExportGridViewModel");
            var dialog = FormatterServices.GetUninitializedObject(type);
            type.GetField("_eventAggregator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, eventAggregator);
            type.GetProperty("ExportSource").SetValue(dialog, GridViewExportSource.Tags);
            RadGridViewExportEventArgs published = null;
            eventAggregator.GetEvent<RadGridViewExportEvent>().Subscribe(args => published = args);

            Invoke(dialog, "ExecuteExportCommand", GridViewExportFormat.doc);

            Assert.Equal(ExportFormat.Html, published.ExportFormat);
            Assert.Equal("doc", published.Extension);
        }
    }
}
