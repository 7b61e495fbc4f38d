/*
 * Imports tag values into the open document from another file built on the same template. Execute
 * asks the user, in a modal dialog, whether only manually entered tags should be updated. It then
 * picks and opens the file on a thread-pool thread through the delegate's BeginInvoke, with
 * ProcessTargetFile as the completion callback. That callback copies matching values into the
 * current document's tag anchors and sends UI work back through the Dispatcher. The layout
 * suspension, busy indicator and saved cursor set up in Execute are undone straight away if the
 * dialog is cancelled, and otherwise at the end of the callback.
 */
using EnsureThat;
using log4net;
using Unity;
using Common.ViewModelInfrastructure;
using Data;
using Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Validation;
using Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GalveRia.Commands
{
    public class ImportValuesCommand : Command
    {
        /// <summary>
        /// Lets GetTargetFile run asynchronously and carries the dialog choice through to the
        /// callback along with the opened document.
        /// </summary>
        private delegate ImportValuesCommandParameter FileOpener(bool? updateManualTagsOnly);
        private static readonly ILog Log = LogManager.GetLogger(typeof(ImportValuesCommand));
        private readonly IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
        private readonly IMessageService _messageService;
        private readonly IRatDocumentService _documentService;
        private readonly IValidationService _validationService;
        private readonly IPathSelectionService _pathSelectionService;

        public ImportValuesCommand(IUnityContainer container, ApplicationMenuViewModel avm, IMessageService messageService, IRatDocumentService documentService, IValidationService validationService, IPathSelectionService pathSelectionService)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(avm, "avm").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(documentService, "documentService").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(pathSelectionService, "pathSelectionService").IsNotNull();
            _container = container;
            _avm = avm;
            _messageService = messageService;
            _documentService = documentService;
            _validationService = validationService;
            _pathSelectionService = pathSelectionService;
        }

        /// <summary>
        /// Import needs an open document based on a template, because GetTargetFile matches files
        /// by template ids; it is also refused while the window is closing.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return
                (!_avm.IsInWindowClosingProcess)
                && (_avm.CurrentDocument != null)
                && (_avm.CurrentDocument.IsBasedOnTemplate);
        }

        public override void Execute(object parameter)
        {
            Log.Info("Import values.");
            // These three calls are paired with ResumeEditorLayout, EndUILevelBusyIndicator and
            // RestoreCursorPosition in both the cancel branch and ProcessTargetFile.
            _avm.SaveCursorPosition();
            _avm.SuspendEditorLayout();
            _avm.StartUILevelBusyIndicator(GalveRia.Properties.Resources.ImportValuesCommandBusyMessage);

            // Null means the dialog was not confirmed; true or false is the user's choice.
            var updateManualTagsOnly = PromptUserForManualTagsSetting();
            if (updateManualTagsOnly != null)
            {
                var fileOpener = new FileOpener(GetTargetFile);
                // GetTargetFile runs off the UI thread, and ProcessTargetFile is invoked on that
                // thread when it finishes, so UI work there goes through the Dispatcher.
                fileOpener.BeginInvoke(updateManualTagsOnly, ProcessTargetFile, null);
            }
            else
            {
                _avm.ResumeEditorLayout();
                _avm.EndUILevelBusyIndicator();
                _avm.RestoreCursorPosition();
            }
        }

        private void ProcessTargetFile(IAsyncResult result)
        {
            // EndInvoke must be called on the same delegate instance that began the call; the
            // AsyncResult cast recovers that instance to read GetTargetFile's return value.
            var param = ((FileOpener)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);

            // Document is null when no path was chosen or the file's template did not match.
            if (param.Document != null && param.UpdateManualTagsOnly != null)
            {
                // Anchor data is changed here on the worker thread; only the inline tag refresh
                // and the message run on the UI thread.
                var tagsToUpdate = ImportValues(param.Document, param.UpdateManualTagsOnly.Value);
                Dispatcher.Invoke(() =>
                {
                    if (tagsToUpdate.Any())
                    {
                        _avm.UpdateInlineTags(tagsToUpdate);
                        _messageService.ShowInformation(string.Format(GalveRia.Properties.Resources.ImportValuesCommandTagsUpdatedMessage, tagsToUpdate.Count), GalveRia.Properties.Resources.ImportValuesCommandImportValuesText);
                    }
                    else
                    {
                        _messageService.ShowInformation(GalveRia.Properties.Resources.ImportValuesCommandNoTagsUpdatedMessage);
                    }
                });
            }
            else
            {
                _messageService.ShowError(GalveRia.Properties.Resources.ImportValuesCommandFileCannotBeOpennedMessage);
            }

            // Runs on both branches and undoes the state set at the start of Execute.
            Dispatcher.Invoke(() =>
            {
                _avm.ResumeEditorLayout();
                _avm.EndUILevelBusyIndicator();
                _avm.RestoreCursorPosition();
            });
        }

        /// <summary>
        /// Matches each anchor of the opened file by Id against the current document and copies
        /// Value, ReverseValueSignage and RoundingAdjustment when the anchor qualifies. Anchors
        /// with no match are skipped. The returned Ids follow the opened file's anchor order.
        /// </summary>
        private IReadOnlyCollection<string> ImportValues(IRatDocument targetFile, bool updateManualTagsOnly)
        {
            var tagsToUpdate = new List<string>();
            foreach (var tagAnchor in targetFile.TagAnchors.Items)
            {
                var sourceTagAnchor = _avm.CurrentDocument.TagAnchors.TryFind(tagAnchor.Id);
                if (sourceTagAnchor != null)
                {
                    // The type is taken from the current document's anchor, not from the imported
                    // one.
                    var dataType = _validationService.GetTagDataType(sourceTagAnchor.Data.Type);
                    bool updateValue;
                    switch (dataType)
                    {
                        case Data.Enums.DataType.Numeric:
                            updateValue = CanUpdateAnchor(sourceTagAnchor.Data.AdaptorType, updateManualTagsOnly);
                            break;
                        case Data.Enums.DataType.Scaled:
                            // A scaled value is copied only when both its source and destination
                            // scales agree with the current anchor's, so the number is never
                            // carried over under a different scale.
                            updateValue = sourceTagAnchor.Data.DestinationScale.Value == tagAnchor.Data.DestinationScale.Value
                                && sourceTagAnchor.Data.SourceScale.Value == tagAnchor.Data.SourceScale.Value
                                && CanUpdateAnchor(sourceTagAnchor.Data.AdaptorType, updateManualTagsOnly);
                            break;
                        // Text and any other type is never imported.
                        default:
                            updateValue = false;
                            break;
                    }

                    if (updateValue)
                    {
                        sourceTagAnchor.Data.Value = tagAnchor.Data.Value;
                        sourceTagAnchor.Data.ReverseValueSignage = tagAnchor.Data.ReverseValueSignage;
                        sourceTagAnchor.Data.RoundingAdjustment = tagAnchor.Data.RoundingAdjustment;
                        tagsToUpdate.Add(sourceTagAnchor.Id);
                    }
                }
            }

            return tagsToUpdate;
        }

        /// <summary>
        /// With the flag false every adaptor passes; with it true only anchors whose adaptor type
        /// string equals ManualDataAdaptor's full type name pass.
        /// </summary>
        private bool CanUpdateAnchor(string adaptorType, bool updateManualTagsOnly)
        {
            return updateManualTagsOnly ? adaptorType == typeof(ManualDataAdaptor).FullName : true;
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes. A DialogResult of null or false gives null,
        /// and true gives the view model's UpdateManualTagsOnly.
        /// </summary>
        private bool? PromptUserForManualTagsSetting()
        {
            Log.Info("Show 'Import Values' Dialog");
            bool? updateManualTagsOnly = null;
            var importValuesDialog = _container.Resolve<ImportValuesDialog.ImportValuesDialog>();
            importValuesDialog.Owner = Application.Current.MainWindow;
            importValuesDialog.ShowDialog();
            if (importValuesDialog.DialogResult != null)
            {
                if (importValuesDialog.DialogResult.Value)
                {
                    updateManualTagsOnly = importValuesDialog.ImportValuesViewModel.UpdateManualTagsOnly;
                }
            }
            return updateManualTagsOnly;
        }

        /// <summary>
        /// Runs on the worker thread. A file is accepted if its TemplateReferenceId matches the
        /// current document's TemplateReferenceId, or if its own TemplateId does, which covers the
        /// template file itself; otherwise Document is returned as null.
        /// </summary>
        private ImportValuesCommandParameter GetTargetFile(bool? updateManualTagsOnly)
        {
            IRatDocument document = null;
            var targetFileLocation = _pathSelectionService.TryGetOpenPath();
            if (!string.IsNullOrEmpty(targetFileLocation))
            {
                document = _documentService.OpenExistingDocument(targetFileLocation, RatDocumentDataBundle.ImportValuesData, false);
                if (document.TemplateReferenceId != _avm.CurrentDocument.TemplateReferenceId
                    && document.TemplateId != _avm.CurrentDocument.TemplateReferenceId)
                {
                    document = null;
                }
            }

            return new ImportValuesCommandParameter { Document = document, UpdateManualTagsOnly = updateManualTagsOnly };
        }

        /// <summary>
        /// Wraps both values because the delegate can return only one object to EndInvoke.
        /// </summary>
        private class ImportValuesCommandParameter
        {
            public IRatDocument Document { get; set; }
            public bool? UpdateManualTagsOnly { get; set; }
        }
    }
}
