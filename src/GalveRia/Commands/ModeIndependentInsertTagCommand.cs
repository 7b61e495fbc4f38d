/*
 * Routes one insert-tag action to the editor that fits the current document. A document flagged as
 * DPM goes to the data-tag command of the selected table in the tables editor. Any other document
 * goes to the main editor's selection-tagging command with a normal tagging operation. Either
 * target is resolved from the container when the action runs and is asked CanExecute first, so the
 * action does nothing when the target refuses.
 */
using Common.Commands;
using Data.Enums;
using Unity;
using Services.Contracts.CurrentDocument;
using EnsureThat;

namespace GalveRia.Commands
{
    internal sealed class ModeIndependentInsertTagCommand : AsyncRelayCommand
    {
        public ModeIndependentInsertTagCommand(ICurrentDocumentService currentDocumentService, IUnityContainer container)
        {
            EnsureThat.Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            EnsureThat.Ensure.That(container, nameof(container)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _container = container;

            InitializeDelegates(DoModeIndependentInsertTag, CanModeIndependentInsertTag);
        }

        private void DoModeIndependentInsertTag()
        {
            if (_currentDocumentService.CurrentDocument.IsDPMDocument)
            {
                var editorResolved = _container.Resolve<TablesDocumentEditorViewModel>();
                // SelectedTable may be null when no table is selected; the null-conditional then
                // leaves command null, and the check below treats null as not executable.
                var command = editorResolved.SelectedTable?.ApplyDataTagToSelection;

                if (!(command?.CanExecute(null) ?? false))
                {
                    return;
                }

                command.Execute(null);
            }
            else
            {
                var editorResolved = _container.Resolve<EditorViewModel>();

                if (!editorResolved.TagSelectionCommand.CanExecute(TaggingOperation.Normal))
                {
                    return;
                }

                editorResolved.TagSelectionCommand.Execute(TaggingOperation.Normal);
            }
        }

        /// <summary>
        /// Only checks that a document is loaded, while whether tagging is possible is decided in
        /// the execute path, so the command can be enabled and still do nothing.
        /// </summary>
        private bool CanModeIndependentInsertTag() => _currentDocumentService.CurrentDocument != null;
        
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IUnityContainer _container;
    }
}
