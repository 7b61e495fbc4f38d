using System;
using Common;
using Data;
using DataAdaptors.Common.Contracts;
using Xunit;
using static GalveRia.Tests.GalveRia.DialogViewModels;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The export-to-Excel dialog, as its constructor sets it up (a report, auto-connect on,
    /// validated against the current document's connections): a connection name is asked for
    /// only when an import template is made and linked back to the document.
    /// </summary>
    public class ExportToExcelDialogTests
    {
        [Fact]
        public void Only_a_linked_import_template_needs_a_connection_name()
        {
            var document = CurrentDocument.Document((nameof(RatDocument.Connections), new GenericInMemoryRepository<IGenericDataConnection>()));
            var dialog = Create("GalveRia.ExportToExcelDialog.ExportToExcelViewModel",
                ("_exportToExcelViewModelValidator", Activator.CreateInstance(Type("GalveRia.ExportToExcelDialog.ExportToExcelViewModelValidator"), CurrentDocument.Service(document))),
                ("_isReport", true),
                ("_isAutoConnectAndLink", true));

            Set(dialog, "IsCreateImportTemplate", true);

            Assert.False((bool)Get(dialog, "IsReport"));
            Assert.Single(Errors(dialog, "ConnectionName"));
            Set(dialog, "ConnectionName", "Budget workbook");
            Assert.Empty(Errors(dialog, "ConnectionName"));
            Set(dialog, "ConnectionName", "");
            Assert.Single(Errors(dialog, "ConnectionName"));

            Set(dialog, "IsAutoConnectAndLink", false);
            Assert.Empty(Errors(dialog, "ConnectionName"));
            Set(dialog, "IsAutoConnectAndLink", true);
            Assert.Single(Errors(dialog, "ConnectionName"));

            Set(dialog, "IsReport", true);
            Assert.False((bool)Get(dialog, "IsCreateImportTemplate"));
            Assert.Empty(Errors(dialog, "ConnectionName"));
        }
    }
}
