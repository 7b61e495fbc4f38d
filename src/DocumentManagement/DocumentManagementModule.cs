/*
 * Registers the document management module's open, close and save services with the Unity
 * container when Initialize is called. Initialize runs three registration groups in turn. Each
 * group binds command and service interfaces to their implementations, and adds several
 * implementations of one processor, validator or handler interface under distinct names so they
 * can coexist. The open and close groups also resolve the interaction dialog service from the same
 * container and register a named confirmation dialog with it, so that service must already be
 * registered before Initialize runs. The save service is bound through a factory that wraps the
 * concrete save service.
 */
using DocumentManagement.CloseFile;
using DocumentManagement.CloseFile.Services;
using DocumentManagement.CloseFile.Views;
using DocumentManagement.Contracts;
using DocumentManagement.OpenFile;
using DocumentManagement.OpenFile.Services;
using DocumentManagement.OpenFile.Services.OpenFileProcessors;
using DocumentManagement.OpenFile.Services.Validation;
using DocumentManagement.OpenFile.Views;
using DocumentManagement.SaveFile;
using DocumentManagement.SaveFile.Services;
using DocumentManagement.SaveFile.Services.SaveFileProcessors;
using EnsureThat;
using Unity;
using Unity.Injection;
using Prism.Interactivity.InteractionRequest;
using Prism.Modularity;
using Prism.Unity;
using Services.Application.Contracts;
using System.Windows;
using IDocumentTypeDetector = DocumentManagement.SaveFile.Services.IDocumentTypeDetector;

namespace DocumentManagement
{
    /// <summary>
    /// Represents the document management module.
    /// </summary>
    public class DocumentManagementModule : IModule
    {
        /// <summary>
        /// Container injected through the constructor; every registration in this class goes into
        /// it, and the dialog service is resolved from it.
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentManagementModule"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public DocumentManagementModule(IUnityContainer container)
        {
            // Fails fast with an ArgumentNullException on a null container, rather than failing
            // later at the first registration in Initialize.
            Ensure.That(container, "container").IsNotNull();

            _container = container;
        }

        /// <summary>
        /// Notifies the module that it has been initialized.
        /// </summary>
        public void Initialize()
        {
            RegisterOpenFileServices();
            RegisterCloseFileServices();
            RegisterSaveFileServices();
        }

        /// <summary>
        /// Registrations without a lifetime manager use Unity's default transient lifetime, so each
        /// resolve creates a new instance.
        /// </summary>
        private void RegisterOpenFileServices()
        {
            _container.RegisterType<IOpenFileCommand, OpenFileCommand>();
            _container.RegisterType<IOpenFileService, OpenFileService>();
            _container.RegisterType<IFileExtensionVerifier, FileExtensionVerifier>();
            _container.RegisterType<IFileCompatibilityVerifier, FileCompatibilityVerifier>();
            _container.RegisterType<IIsCurrentFileClosedVerifier, IsCurrentFileClosedVerifier>();
            _container.RegisterType<IUnlockedFilePathService, UnlockedFilePathService>();
            RegisterOpenFileValidators();
            RegisterOpenFileProcessors();

            // The dialog service is resolved here, not registered, so it must already be in the
            // container, or Unity throws during Initialize. The string is the key the dialog is
            // registered under, and its view sizes to its content and cannot be resized.
            _container.Resolve<IInteractionDialogService>().Register(
                "OpenLockedFileAction",
                new InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation>(),
                new Common.Interaction.InteractionDialogAction
                {
                    DialogWindowContentType = typeof(OpenLockedFileActionDialogView),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    IsResizable = false
                });
        }

        /// <summary>
        /// Each validator gets its own name because Unity keeps named registrations of one
        /// interface side by side; reusing a name would replace the earlier registration and leave
        /// one fewer validator.
        /// </summary>
        private void RegisterOpenFileValidators()
        {
            _container.RegisterType<IOpenDocumentValidator, FreeFormatSegmentsExistenceValidator>("FreeFormatSegmentsExistenceValidator");
            _container.RegisterType<IOpenDocumentValidator, DeletedTaxonomiesValidator>("DeletedTaxonomiesValidator");
            _container.RegisterType<IOpenDocumentValidator, LegacyExtensionsValidator>("LegacyExtensionsValidator");
            _container.RegisterType<IOpenDocumentValidator, FixedFormatTemplateValidator>("FixedFormatTemplateValidator");
            _container.RegisterType<IOpenDocumentValidator, UnlicensedConnectionsValidator>("UnlicensedConnectionsValidator");
            _container.RegisterType<IOpenDocumentValidator, UnlicensedTaxonomiesValidator>("UnlicensedTaxonomiesValidator");
            _container.RegisterType<IOpenDocumentValidator, FixedFormatTaxonomyCompatibilityValidator>("FixedFormatTaxonomyCompatibilityValidator");
            _container.RegisterType<IDocumentValidationService, DocumentValidationService>();
        }

        private void RegisterOpenFileProcessors()
        {
            RegisterOpenFileProcessor<OpenFile.Services.OpenFileProcessors.LockFileProcessor>();
            RegisterOpenFileProcessor<ResolveCircularReferencesProcessor>();
            RegisterOpenFileProcessor<SetCurrentDocumentProcessor>();
            RegisterOpenFileProcessor<OpenFile.Services.OpenFileProcessors.MessagePanelProcessor>();
            RegisterOpenFileProcessor<OpenFile.Services.OpenFileProcessors.RecentDocumentsProcessor>();
            RegisterOpenFileProcessor<FillEmptyTimeStampsProcessor>();
        }

        private void RegisterOpenFileProcessor<TClass>()
            where TClass : IOpenFileProcessor
        {
            // Uses the class's simple name as the registration name, so OpenFile's
            // LockFileProcessor is registered as 'LockFileProcessor'; two open processors with the
            // same simple name would collide, and the later one would replace the earlier.
            _container.RegisterType<IOpenFileProcessor, TClass>(typeof(TClass).Name);
        }

        /// <summary>
        /// Follows the open group's pattern: the close service and command, then four cleanup
        /// handlers under distinct names, then a confirmation prompt registered with the dialog
        /// service.
        /// </summary>
        private void RegisterCloseFileServices()
        {
            _container.RegisterType<ICloseFileService, CloseFileService>();
            _container.RegisterType<ICloseFileCommand, CloseFileCommand>();
            _container.RegisterType<IDocumentCleanupService, DocumentCleanupService>();
            _container.RegisterType<IDocumentCleanupHandler, ConnectionCleanupHandler>("ConnectionCleanupHandler");
            _container.RegisterType<IDocumentCleanupHandler, ContentSelectionCleanupHandler>("ContentSelectionCleanupHandler");
            _container.RegisterType<IDocumentCleanupHandler, DocumentEditorCleanupHandler>("DocumentEditorCleanupHandler");
            _container.RegisterType<IDocumentCleanupHandler, LockedFileCleanupHandler>("LockedFileCleanupHandler");

            // Unlike the open dialog, this prompt also sets IsScrollViewerEnabled to false.
            _container.Resolve<IInteractionDialogService>().Register(
                "CloseFilePrompt",
                new InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation>(),
                new Common.Interaction.InteractionDialogAction
                {
                    DialogWindowContentType = typeof(CloseFilePromptView),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    IsScrollViewerEnabled = false,
                    IsResizable = false
                });
        }

        private void RegisterSaveFileServices()
        {
            _container.RegisterType<ISaveFileCommand, SaveFileCommand>();
            _container.RegisterType<ISaveFileAsCommand, SaveFileAsCommand>();
            _container.RegisterType<INumericValuesService, NumericValuesService>();
            _container.RegisterType<ISaveFilePathSelectionService, SaveFilePathSelectionService>();
            _container.RegisterType<ISaveFileProcessor, UnlockDocumentFilePathProcessor>("UnlockDocumentFilePathProcessor");
            _container.RegisterType<ISaveFileProcessor, UnlockFilePathProcessor>("UnlockFilePathProcessor");
            _container.RegisterType<ISaveFileProcessor, SetDocumentFilePathProcessor>("SetDocumentFilePathProcessor");
            _container.RegisterType<ISaveFileProcessor, DocumentTypeProcessor>("DocumentTypeProcessor");
            _container.RegisterType<ISaveFileProcessor, TextTagValuesSynchronizationProcessor>("TextTagValuesSynchronizationProcessor");
            _container.RegisterType<ISaveFileProcessor, ClearNumericValuesProcessor>("ClearNumericValuesProcessor");
            _container.RegisterType<ISaveFileProcessor, SaveTaxonomyExtensionProcessor>("SaveTaxonomyExtensionProcessor");
            _container.RegisterType<ISaveFileProcessor, SaveDocumentProcessor>("SaveDocumentProcessor");
            _container.RegisterType<ISaveFileProcessor, DirtyDocumentProcessor>("DirtyDocumentProcessor");
            // This class and the two that follow are written with full namespaces because classes
            // with the same names exist in the imported OpenFile processors namespace.
            _container.RegisterType<ISaveFileProcessor, SaveFile.Services.SaveFileProcessors.LockFileProcessor>("LockFileProcessor");
            _container.RegisterType<ISaveFileProcessor, SaveFile.Services.SaveFileProcessors.RecentDocumentsProcessor>("RecentDocumentsProcessor");
            _container.RegisterType<ISaveFileProcessor, SaveFile.Services.SaveFileProcessors.MessagePanelProcessor>("MessagePanelProcessor");
            _container.RegisterType<IDocumentTypeDetector, DocumentTypeDetector>();
            // ISaveFileService resolves to a ResultBroadcastSaveFileService that wraps a
            // SaveFileService. The inner service is resolved by its concrete type, because
            // resolving ISaveFileService inside the factory would call this factory again without
            // end.
            _container.RegisterType<ISaveFileService>(new InjectionFactory(x => new ResultBroadcastSaveFileService(x.Resolve<SaveFileService>())));
        }
    }
}
