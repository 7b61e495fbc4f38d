using DevExpress.XtraRichEdit.API.Native;
using Services.Presentation.Contracts;
using Data;
using Data.Interfaces;
using Services.Presentation.Contracts.Events;
using EnsureThat;
using Prism.Events;
using Services.Presentation.DocumentStyles.StyleIndentation;

namespace Services.Presentation.DocumentStyles
{
    /// <summary>
    /// Service that provides operations to load BTS – Business Traceability System <see cref="StyleSheet"/> and related information 
    /// from <see cref="Document"/>, load a <see cref="StyleSheet"/> to <see cref="Document"/> and add default styles.
    /// </summary>
    internal sealed class DocumentStylesService : IDocumentStylesService
    {
        private readonly IStylesheetLoadService _stylesheetLoadService;
        private readonly IDocumentStylesSynchronizationService _documentStylesSynchronizationService;
        private readonly IStyleIndentationUpdateService _indentationUpdateService;
        private readonly IEventAggregator _eventAggregator;

        public DocumentStylesService
        (
            IStylesheetLoadService stylesheetLoadService,
            IDocumentStylesSynchronizationService documentStylesSynchronizationService,
            IStyleIndentationUpdateService indentationUpdateService,
            IEventAggregator eventAggregator
        ) {

            Ensure.That(stylesheetLoadService, nameof(stylesheetLoadService)).IsNotNull();
            Ensure.That(documentStylesSynchronizationService, nameof(documentStylesSynchronizationService)).IsNotNull();
            Ensure.That(indentationUpdateService, nameof(indentationUpdateService)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();

            _stylesheetLoadService = stylesheetLoadService;
            _documentStylesSynchronizationService = documentStylesSynchronizationService;
            _indentationUpdateService = indentationUpdateService;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Get a new default stylesheet.
        /// This method incapsulates the initial creation of <see cref="StyleSheet"/>.
        /// </summary>
        public StyleSheet GetNewDefaultStylesheet()
        {
            return _stylesheetLoadService.GetNewDefaultStylesheet();
        }

        /// <summary>
        /// Update indentations for each <see cref="CharacterStyle"/> in <see cref="Document"/> based on provided value.
        /// </summary>
        /// <param name="indentationValue">Value where paragraph indentation will be changed to.</param>
        /// <param name="document">Document in which indentations will be updated.</param>
        public void UpdateIndentation(float indentationValue, IRatDocument document)
        {
            // Only the document is checked here; the indentation value is passed through without
            // any range check.
            Ensure.That(document, nameof(document)).IsNotNull();

            // The layout event is raised only after the update returns; if the update throws, no
            // event is published.
            _indentationUpdateService.Update(indentationValue, document);
            RaiseEditorLayoutChangedEvent();
        }

        /// <summary>
        /// Based on <see cref="Document"/> content creates default <see cref="StyleSheet"/>.
        /// </summary>
        /// <param name="document"><see cref="Document"/> from which we 
        ///     get default <see cref="CharacterStyle"/>, <see cref="ParagraphStyle"/> and <see cref="TableStyle"/>.</param>
        public void AddDefaultStyles(IRatDocument document)
        {
            _documentStylesSynchronizationService.AddDefaultStyles(document);
        }

        /// <summary>
        /// Export <see cref="StyleSheet"/> from the current <see cref="Document"/> and save it to the given path.
        /// </summary>
        /// <param name="document"><see cref="Document"/> from which <see cref="StyleSheet"/> will get exported.</param>
        /// <param name="exportPath">Path where <see cref="StyleSheet"/> will be saved.</param>
        public void ExportStylesheet(IRatDocument document, string exportPath)
        {
            _stylesheetLoadService.ExportStylesheet(document, exportPath);
        }

        /// <summary>
        /// Loads a <see cref="StyleSheet"/> from the file by the provided path into the active <see cref="Document"/>
        /// (in current object <see cref="DocumentModel"/>) and read iformation related to the new <see cref="StyleSheet"/>.
        /// </summary>
        /// <param name="stylesheetPath">Path to the file with extension '.bts'.</param>
        public void LoadStylesheet(string stylesheetPath, IRatDocument document)
        {
            _stylesheetLoadService.LoadStylesheet(stylesheetPath, document);
        }

        /// <summary>
        /// Loads a new <see cref="StyleSheet"/> into the <paramref name="document"/>.
        /// </summary>
        public void LoadStylesheet(IRatDocument template, IRatDocument document)
        {
            _stylesheetLoadService.LoadNewStylesheet(template, document);
        }

        private void RaiseEditorLayoutChangedEvent()
        {
            // The event carries no payload, so subscribers have to re-read the layout themselves.
            _eventAggregator.GetEvent<EditorLayoutChangedEvent>().Publish(null);
        }
    }
}
