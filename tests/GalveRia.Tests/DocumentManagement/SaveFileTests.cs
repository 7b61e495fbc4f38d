using Data;
using GalveRia.Tests.DocumentSegments;
using Unity;
using Xunit;

namespace GalveRia.Tests.DocumentManagement
{
    /// <summary>
    /// Saving a document. The save service can't be built under Mono (it takes the message service,
    /// whose members name WPF types), and anywhere it waits for MainModule: its message-panel step
    /// takes IMessagePanel, which only MainModule registers. Save As reads the saved document's type
    /// from the path the user picks, through the module's type detector, built here by type name in
    /// the other modules' container.
    /// </summary>
    public class SaveFileTests
    {
        [Fact]
        public void Save_as_takes_the_type_from_the_chosen_files_extension_and_none_from_another_file()
        {
            var container = DocumentSegmentsModuleTests.StartModules();
            var detector = JoinedModules.ResolveInternal(container, "DocumentManagement.SaveFile.Services.DocumentTypeDetector");
            DocumentType TypeOf(string path) => (DocumentType)JoinedModules.Call(detector, "DocumentManagement.SaveFile.Services.IDocumentTypeDetector", "GetDocumentType", path);

            Assert.Equal(DocumentType.Report, TypeOf(@"C:\Reports\Annual.RAPD"));
            Assert.Equal(DocumentType.Template, TypeOf(@"C:\Reports\Annual.rapt"));
            Assert.Equal(DocumentType.NotSet, TypeOf(@"C:\Reports\Annual.rapd.docx"));
        }
    }
}
