/*
 * Wires the Bookmarks feature into the application when Prism loads this module, using a Unity
 * container and an interaction dialog service that are passed to the constructor and stored.
 * Initialize then runs five registration steps in a fixed order. Services, query and command
 * handlers, and command objects are mapped from interface to class, and views are registered by
 * name. Five dialogs are registered with the dialog service under string keys, each pairing an
 * InteractionRequest with a description of its window. Nothing is resolved here; the registrations
 * only tell the container how to build these types when other code asks for them.
 */
namespace Bookmarks
{
    using System;
    using Common.Interaction;
    using Contracts;
    using EnsureThat;
    using global::Services.Application.Contracts;
    using Unity;
    using Prism.Interactivity.InteractionRequest;
    using Prism.Modularity;

    /// <summary>
    /// This class implements the Prism Module infrastructure for the Bookmarks module.
    /// </summary>
    public class BookmarksModule : IModule
    {
        #region Fields

        /// <summary>
        /// Only the registration methods use this container, so every mapping the module adds lands
        /// in the container that was injected.
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// Used only by RegisterInteractionDialogs, which adds each dialog under a string key for
        /// later lookup.
        /// </summary>
        private readonly IInteractionDialogService _interactionDialogService;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The constructor of the Bookmarks module.
        /// </summary>
        /// <param name="container">
        /// The container. 
        /// </param>
        /// <param name="interactionDialogService">
        /// The interaction Dialog Service. 
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="container"/> is <c>null</c>.
        /// Or
        /// If <paramref name="interactionDialogService"/> is <c>null</c>.
        /// </exception>
        public BookmarksModule(
            IUnityContainer container,
            IInteractionDialogService interactionDialogService)
        {
            // Both dependencies are checked up front so a null fails at construction rather than
            // during Initialize.
            Ensure.That(container).IsNotNull();
            Ensure.That(interactionDialogService).IsNotNull();

            _container = container;
            _interactionDialogService = interactionDialogService;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The Prism interface method for module initialization.
        /// </summary>
        public void Initialize()
        {
            // Order matters: services and handlers are registered before commands and views that
            // may depend on them, and dialogs last since they name view types.
            RegisterServices();
            RegisterCommandHandlers();
            RegisterCommands();
            RegisterViews();
            RegisterInteractionDialogs();
        }

        #endregion

        #region Methods

        private void RegisterServices()
        {
            // No lifetime manager is passed to RegisterType, so Unity builds a new instance on
            // each resolve. Registering the same interface again in the same container would
            // replace this mapping.
            _container.RegisterType<Services.IDocumentReferencesService, Services.DocumentReferencesService>();
            _container.RegisterType<Services.IManageReferencesService, Services.ManageReferencesService>();
            // The same DocumentReferencesService type backs both the Services and the Contracts
            // interface; each registration is transient, so the two resolve to separate instances.
            _container.RegisterType<Contracts.IDocumentReferencesService, Services.DocumentReferencesService>();
            // The note-number and orphaned-bookmark services come from nested namespaces under
            // Services, so each registration names its full path to stay clear of similarly named
            // types.
            _container.RegisterType<Services.InsertNoteNumber.ISuggestedNoteNameService, Services.InsertNoteNumber.SuggestedNoteNameService>();
            _container.RegisterType<Services.RemoveOrphanedBookmarks.IOrphanedBookmarksService, Services.RemoveOrphanedBookmarks.OrphanedBookmarksService>();
            _container.RegisterType<Services.RemoveOrphanedBookmarks.IBookmarkFieldsService, Services.RemoveOrphanedBookmarks.BookmarkFieldsService>();
            _container.RegisterType<Services.RemoveOrphanedBookmarks.IBookmarkHyperlinksService, Services.RemoveOrphanedBookmarks.BookmarkHyperlinksService>();
            _container.RegisterType<Contracts.IBookmarkModelGenerationService, Services.BookmarkModelGenerationService>();
        }

        private void RegisterCommandHandlers()
        {
            // Each query or command handler is registered under its own interface. Command classes
            // can then receive the handler through their constructor when the container builds
            // them.
            _container.RegisterType<Services.Handlers.IGetAllReferencesQueryHandler, Services.Handlers.GetAllReferencesQueryHandler>();
            _container.RegisterType<Services.Handlers.IInsertReferenceCommandHandler, Services.Handlers.InsertReferenceCommandHandler>();
            _container.RegisterType<Services.Handlers.IInsertBookmarkCommandHandler, Services.Handlers.InsertBookmarkCommandHandler>();
            _container.RegisterType<Services.Handlers.IDeleteBookmarkCommandHandler, Services.Handlers.DeleteBookmarkCommandHandler>();
            _container.RegisterType<Services.Handlers.IInsertNoteNumberCommandHandler, Services.Handlers.InsertNoteNumberCommandHandler>();
            _container.RegisterType<Services.Handlers.IRemoveOrphanedBookmarkReferencesCommandHandler, Services.Handlers.RemoveOrphanedBookmarkReferencesCommandHandler>();
        }

        private void RegisterCommands()
        {
            // Some commands are keyed by interfaces in ViewModels.Commands and others by Contracts
            // interfaces. A consumer resolves each one by the interface it depends on, and
            // resolving by the other interface would fail.
            _container.RegisterType<ViewModels.Commands.ILoadReferencesCommand, ViewModels.Commands.LoadReferencesCommand>();
            _container.RegisterType<ViewModels.Commands.IInsertReferenceCommand, ViewModels.Commands.InsertReferenceCommand>();
            _container.RegisterType<ViewModels.Commands.IInsertBookmarkCommand, ViewModels.Commands.InsertBookmarkCommand>();
            _container.RegisterType<ViewModels.Commands.IDeleteBookmarkCommand, ViewModels.Commands.DeleteBookmarkCommand>();
            _container.RegisterType<Contracts.IInsertNoteNumberCommand, ViewModels.Commands.InsertNoteNumberCommand>();
            _container.RegisterType<Contracts.IInsertHyperlinkCommand, ViewModels.Commands.InsertHyperlinkCommand>();
            // These three commands are implemented in the Bookmarks.Commands namespace rather than
            // in ViewModels.Commands, but they share the one container like the rest.
            _container.RegisterType<Contracts.IInsertCrossReferenceCommand, Commands.InsertCrossReferenceCommand>();
            _container.RegisterType<Contracts.IInsertSequenceCommand, Commands.InsertSequenceCommand>();
            _container.RegisterType<Contracts.IShowManageBookmarksDialogCommand, Commands.ShowManageBookmarksDialogCommand>();
        }

        private void RegisterViews()
        {
            // Views are registered as named object mappings so they can be resolved by the string
            // name alone; the name must match the string used to resolve the view.
            _container.RegisterType<object, Views.InsertCrossReferenceDialogView>("InsertCrossReferenceDialogView");
            _container.RegisterType<object, Views.ManageBookmarksDialogView>("ManageBookmarksDialogView");
            _container.RegisterType<object, Views.InsertHyperlinkDialogView>("InsertHyperlinkDialogView");
        }

        private void RegisterInteractionDialogs()
        {
            // Each dialog gets its own new InteractionRequest, so requests raised for one key
            // never reach another dialog. A Confirmation request carries back whether the user
            // confirmed, which suits dialogs that insert something into the document.
            _interactionDialogService.Register(
                "InsertCrossReference",
                new InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(Views.InsertCrossReferenceDialogView),
                    DialogWindowWidth = 420,
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });

            // The InsertSequence dialog uses the same fixed 420 width as the others. Its height
            // follows its content, and the user cannot resize it or scroll inside it.
            _interactionDialogService.Register(
                "InsertSequence",
                new InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(Views.InsertSequenceDialogView),
                    DialogWindowWidth = 420,
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });

            // Unlike the other keys, this one comes from the shared InteractionDialogNames
            // constant rather than a literal string. It uses a Notification request, which has no
            // confirmed result and matches the notification-based view model behind the
            // manage-bookmarks dialog.
            _interactionDialogService.Register(
                InteractionDialogNames.ManageBookmarks,
                new InteractionRequest<Prism.Interactivity.InteractionRequest.Notification>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(Views.ManageBookmarksDialogView),
                    DialogWindowWidth = 420,
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });

            // The key passed here is the string other code uses to raise this dialog; renaming it
            // silently breaks callers.
            _interactionDialogService.Register(
                "InsertHyperlink",
                new InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(Views.InsertHyperlinkDialogView),
                    DialogWindowWidth = 420,
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });

            // This dialog is 560 wide instead of 420, so its view has more horizontal room than
            // the others. Its height still sizes to content and resizing stays off.
            _interactionDialogService.Register(
                "InsertNoteNumber",
                new InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(Views.InsertNoteNumberDialogView),
                    DialogWindowWidth = 560,
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }

        #endregion
    }
}
