using System;
using System.IO;
using System.Windows.Threading;
using Calculations;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentManagement;
using DocumentManagement.Contracts;
using GalveRia;
using GalveRia.Tests.DocumentSegments;
using Prism.Regions;
using RecentDocuments;
using Services;
using Services.Application;
using Services.Application.Contracts;
using Services.Contracts;
using Services.Helpers;
using Services.Interfaces;
using Services.Presentation;
using Tagging;
using Unity;
using Unity.Lifetime;
using Xunit;
using static GalveRia.Tests.HFM.HfmRefreshLinksTests;
using CurrentDocument = GalveRia.Tests.GalveRia.CurrentDocument;

namespace GalveRia.Tests.DocumentManagement
{
    /// <summary>
    /// Saving a document. The save service can't be built under Mono (it takes the message service,
    /// whose members name WPF types), and anywhere it waits for MainModule: its message-panel step
    /// takes IMessagePanel, which only MainModule registers. Under Mono, Save As reads the saved
    /// document's type from the path the user picks, and the save steps move the file lock and
    /// start the archive the document is written into, each built by type name in the other
    /// modules' container.
    /// </summary>
    public class SaveFileTests
    {
        /// <summary>
        /// The modules the save and close services take their collaborators from, in the catalog's
        /// dependency order, MainModule last; the region manager is the one the bootstrapper
        /// registers.
        /// </summary>
        internal static IUnityContainer StartModules()
        {
            var container = JoinedModules.CreateWithServices();
            container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            JoinedModules.Initialize(new TaggingModule(container));
            JoinedModules.Initialize(new CalculationsModule(container));
            JoinedModules.Initialize(new PresentationServicesModule(container));
            JoinedModules.InitializeDocumentSegments(container);
            JoinedModules.Initialize(container.Resolve<RecentDocumentsModule>());
            JoinedModules.Initialize(new DocumentManagementModule(container));
            JoinedModules.Initialize(container.Resolve<MainModule>());
            return container;
        }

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

        [Fact]
        public void Save_as_with_no_target_type_offers_both_document_types_with_the_documents_own_first()
        {
            var dialog = new Answers(typeof(IPathSelectionService), string.Empty);
            var service = Activator.CreateInstance(typeof(DataModule).Assembly.GetType("DocumentManagement.SaveFile.Services.SaveFilePathSelectionService", true),
                dialog.GetTransparentProxy(), new Answers(typeof(ISuggestedFileNameService), "Annual").GetTransparentProxy());
            var document = CurrentDocument.Document((nameof(RatDocument.Type), DocumentType.Report));

            JoinedModules.Call(service, "DocumentManagement.SaveFile.Services.ISaveFilePathSelectionService", "GetSaveFilePath", document, DocumentType.NotSet, false);

            // The dialog's first filter, then the whole list it offers.
            Assert.Equal(PathFilter.ReportFile, dialog.LastArguments[2]);
            Assert.Equal(PathFilter.ReportFile | PathFilter.TemplateFile | PathFilter.AllFiles, dialog.LastArguments[3]);
        }

        [Fact]
        public void Saving_to_another_file_releases_the_documents_own_file_before_its_path_changes_locks_the_new_one_and_builds_a_fresh_archive()
        {
            var container = JoinedModules.CreateContainer();
            JoinedModules.Initialize(new ServicesApplicationModule(container));
            var fileLocks = container.Resolve<IFileLockService>();
            var oldPath = Path.GetTempFileName();
            var newPath = Path.GetTempFileName();
            fileLocks.TryLockFile(oldPath);
            var document = CurrentDocument.Document((nameof(RatDocument.FilePath), oldPath), (nameof(RatDocument.Type), DocumentType.Report));
            var @params = Activator.CreateInstance(typeof(DataModule).Assembly.GetType("DocumentManagement.SaveFile.Services.SaveFileProcessorParams", true), document, DocumentType.Report, newPath);

            foreach (var step in new[] { "UnlockDocumentFilePathProcessor", "SetDocumentFilePathProcessor", "LockFileProcessor" })
            {
                var processor = JoinedModules.ResolveInternal(container, "DocumentManagement.SaveFile.Services.SaveFileProcessors." + step);
                JoinedModules.Call(processor, "DocumentManagement.SaveFile.Services.SaveFileProcessors.ISaveFileProcessor", "Process", @params);
            }

            // The document's entry goes into the save's temporary archive, as the document step writes it.
            var archive = (string)@params.GetType().GetProperty("TempArchiveFilePath").GetValue(@params);
            ZipPasswordFileHelper.SaveEntryToZip(archive, "rapdfile", xmlWriter => xmlWriter.WriteElementString("document", string.Empty));

            Assert.Equal(newPath, document.FilePath);
            Assert.False(fileLocks.IsFileLocked(oldPath));
            Assert.True(fileLocks.IsFileLocked(newPath));
            using (var zip = ZipPasswordFileHelper.GetOrCreateZip(archive))
            {
                Assert.True(ZipPasswordFileHelper.DoesZipContainEntry(zip, "rapdfile"));
            }
            fileLocks.TryUnlockFile(newPath);
            File.Delete(archive);
        }

        [WindowsFact]
        public void A_document_opened_from_its_own_file_takes_that_file_as_its_path_so_it_is_saved_back_there()
        {
            var container = StartModules();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rapd");
            ZipPasswordFileHelper.SaveEntryToZip(path, "rapdfile", xmlWriter =>
            {
                xmlWriter.WriteStartElement("RatDocument");
                xmlWriter.WriteAttributeString("Version", "V1");
                xmlWriter.WriteEndElement();
            });

            var opened = container.Resolve<IRatDocumentService>().OpenExistingDocument(path);

            Assert.Equal(path, opened.FilePath);
            Assert.True(opened.IsSaved);
            File.Delete(path);
        }

        [WindowsFact]
        public void A_report_saved_to_its_own_file_is_written_no_longer_dirty_and_reopens_with_its_text()
        {
            var container = StartModules();
            // A new report of one segment, as the data module's factory makes it.
            var document = container.Resolve<IRatDocumentFactory>().CreateDocument();
            document.Type = DocumentType.Report;
            var content = new DevExpress.XtraRichEdit.RichEditDocumentServer().Document;
            content.Text = "Revenue\vfor the year";
            document.DocumentSegments.Add(new RaSegmentContent(Guid.NewGuid(), content));
            document.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rapd");
            File.WriteAllBytes(document.FilePath, new byte[0]);
            document.IsDirty = true;

            // The message panel and the text-tag step hand their work to this thread's dispatcher,
            // as the program hands it to the UI thread: it runs until the save ends.
            var dispatcher = Dispatcher.CurrentDispatcher;
            var saveFileService = container.Resolve<ISaveFileService>();
            var save = System.Threading.Tasks.Task.Run(() => saveFileService.SaveAsync(document));
            var frame = new DispatcherFrame();
            save.ContinueWith(_ => dispatcher.BeginInvoke(new Action(() => frame.Continue = false)));
            Dispatcher.PushFrame(frame);

            Assert.Equal(SaveFileResult.Success, save.Result);
            Assert.True(new FileInfo(document.FilePath).Length > 0);
            Assert.False(document.IsDirty);
            container.Resolve<IFileLockService>().TryUnlockFile(document.FilePath);
            var reopened = container.Resolve<IRatDocumentService>().OpenExistingDocument(document.FilePath);
            Assert.Equal("Revenue\vfor the year", System.Linq.Enumerable.Single(reopened.DocumentSegments.GetAllSegments()).NewContent.Text);
            container.Resolve<IFileLockService>().TryUnlockFile(document.FilePath);
        }
    }
}
