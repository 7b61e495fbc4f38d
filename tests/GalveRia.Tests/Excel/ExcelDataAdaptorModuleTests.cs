using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Common.Helpers;
using DataAdaptors.Common;
using DataAdaptors.Common.BaseClasses;
using Excel;
using Excel.Adaptors;
using FlexCel.XlsAdapter;
using GalveRia.Tests.Tagging;
using Unity;
using Xunit;

namespace GalveRia.Tests.Excel
{
    /// <summary>
    /// The Excel adaptors as ExcelDataAdaptorModule registers them, after the modules the catalog
    /// initialises first. Under Mono the adaptors can't be built (they take the data service, whose
    /// message service returns WPF's MessageBoxResult) nor can connections (their view-model base
    /// reads Application.Current), so Initialize runs up to the first adaptor, and the adaptors'
    /// reading of a workbook that the test writes through FlexCel is followed on the adaptors
    /// themselves, as their refresh calls it.
    /// </summary>
    public sealed class ExcelDataAdaptorModuleTests : IDisposable
    {
        private readonly string _fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");

        public void Dispose() => File.Delete(_fileName);

        [Fact]
        public void TheModuleRegistersTheConnectionFactoryTheAdaptorsAndProviderTake()
        {
            var container = TaggingModuleTests.CreateContainer();
            new DataAdaptorsCommonModule(container).Initialize();
            var module = (ExcelDataAdaptorModule)FormatterServices.GetUninitializedObject(typeof(ExcelDataAdaptorModule));
            typeof(DataAdaptorModuleBase).GetField("Container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(module, container);

            var exception = Record.Exception(module.Initialize);

            Assert.True(exception is null || exception is TypeLoadException, exception?.ToString());
            Assert.True(container.IsRegistered<IExcelDataConnectionFactory>());
        }

        /// <summary>
        /// A sheet "Balance" with years across row 1 and captions down column A, and a sheet
        /// "Notes", opened as a connection opens it.
        /// </summary>
        private XlsFile WriteAndOpenWorkbook()
        {
            var workbook = new XlsFile();
            workbook.NewFile(2);
            workbook.ActiveSheet = 1;
            workbook.SheetName = "Balance";
            workbook.SetCellValue(1, 2, "2026");
            workbook.SetCellValue(1, 3, "2025");
            workbook.SetCellValue(2, 1, "Revenue");
            workbook.SetCellValue(2, 2, 1250.5);
            workbook.SetCellValue(2, 3, 990);
            workbook.ActiveSheet = 2;
            workbook.SheetName = "Notes";
            workbook.Save(_fileName);

            var opened = new XlsFile();
            opened.Protection.OpenPassword = string.Empty;
            opened.Open(_fileName);
            return opened;
        }

        private static string Read<TAdaptor>(string method, params object[] arguments)
        {
            var adaptor = FormatterServices.GetUninitializedObject(typeof(TAdaptor));
            return (string)typeof(TAdaptor).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(adaptor, arguments);
        }

        [Fact]
        public void TheAddressAdaptorReadsACellOfANamedSheetAndFailsOnASheetThatIsNotThere()
        {
            var workbook = WriteAndOpenWorkbook();

            Assert.Equal(new[] { "Balance", "Notes" }, workbook.GetAllUsedSheets().Values);
            Assert.Equal("1250.5", Read<ExcelAddressDataAdaptor>("GetCellAddressValue", workbook, "Balance", "B2"));
            // A failed read is passed on, so the refresh reports it for the anchor.
            Assert.ThrowsAny<Exception>(() => Read<ExcelAddressDataAdaptor>("GetCellAddressValue", workbook, "Cash", "B2"));
        }

        [Fact]
        public void TheLookupAdaptorFindsTheValueAtTheCaptionRowAndHeadingColumn()
        {
            var workbook = WriteAndOpenWorkbook();
            var captions = FlexCelHelper.GetAllColumnCells(workbook, "Balance", 1);
            var headings = FlexCelHelper.GetAllRowCells(workbook, "Balance", 1);

            Assert.Equal("990", Read<ExcelLookupDataAdaptor>("GetLookupValue", workbook, captions, headings, "Balance", "2025", "revenue"));
            Assert.Equal(string.Empty, Read<ExcelLookupDataAdaptor>("GetLookupValue", workbook, captions, headings, "Cash", "2025", "Revenue"));
        }
    }
}
