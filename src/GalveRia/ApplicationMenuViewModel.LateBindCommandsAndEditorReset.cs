/*
 * Handles a change of the current document segment by refreshing inline tags for the anchors in
 * the segment that is now current, and provides private helpers that reset the editor view, push a
 * contextual tag value into the document and clear table or segment selections.
 * UpdateContextualInputValue is the one path here that edits the document: under a lock it turns
 * off saving and selection monitoring, updates and restyles one anchor's tag, and restores the
 * cursor. The static LateBindCommand fields are created empty, and being static they are one set
 * shared by every instance of the view model. GetPeriodsMatchingTagPeriodType filters the
 * document's periods for a tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using Common.Events;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Data.Interfaces;
using DocumentSegments.Contracts.Events;
using FixedFormatTables.Contracts;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using GalveRia.ViewModelInfrastructure;
using Telerik.Windows.Documents.UI;

namespace GalveRia
{
    public partial class ApplicationMenuViewModel : ViewModel, IDataErrorInfo, IBulkUpdateManager, IReportingSettingsService, ITaxonomyTaggingModeService, IHandles<CurrentDocumentSegmentChangedEvent>, IHandles<SegmentCreatedAndAddedToHierarchyEvent>, IHandles<AnchorsCollectionChangedEvent>, IHandles<TagsCollectionChangedEvent>, IHandles<BackstageStatusChangeRequestedEvent>, IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>, IHandles<CurrentDocumentChangedEvent>, IHandles<ChangeSelectionRequestedEvent>, IHandles<UpdateTagsRequestedEvent>, IHandles<MigrateInitializedTablesRequestedEvent>, IHandles<DocumentTablesInitializedEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>, IHandles<DocumentLockChangedEvent>, IHandles<ActiveTaxonomyChangedEvent>, IDocumentEditorStateAware
    {
        #region CurrentDocumentSegmentChangedEvent subscription



        /// <summary>
        /// Handles changing of display content segment in document. Example: current document segment was changed from first to second item in the list of display content segments
        /// </summary>
        private void UpdateCalculationsIfCurrentDocumentSegmentWasChanged(CurrentDocumentSegmentChangedEvent eventArgs)
        {
            // The refresh runs only for a real switch: moving from segment "A" to "B" passes,
            // while a first assignment (old id null) or a repeat of the same id does nothing.
            if (eventArgs.OldSegmentId != null && eventArgs.OldSegmentId != eventArgs.NewSegmentId)
            {
                // Tags are refreshed only for anchors in the segment that is now current, not for
                // the whole document.
                var currentDisplayContentSegmentId = CurrentDocument.CurrentSegment.SegmentId;
                var tagAnchorIds = CurrentDocument.TagAnchors.GetAnchorIdsByDocumentSegmentId(currentDisplayContentSegmentId);

                // The segment id is passed along with the anchor ids, so the update works within
                // that one segment.
                UpdateInlineTagsInternal(tagAnchorIds, currentDisplayContentSegmentId);
            }
        }



        #endregion

        #region private methods
        /// <summary>
        /// Returns the editor to its start state in a fixed order: scroll to the top, switch back
        /// to the main editor type, then put the caret at the first position. With no editor
        /// present, only the editor type is changed.
        /// </summary>
        private void ResetEditorState()
        {
            var editor = Editor;

            // The null-conditional calls make scrolling and caret moves no-ops when there is no
            // editor or no document loaded.
            editor?.ScrollToVerticalOffset(0);

            ActiveDocumentEditorType = DocumentEditorType.Main;

            editor?.Document?.CaretPosition.MoveToFirstPositionInDocument();
        }
        #endregion

        /// <summary>
        /// Writes the value of the contextually selected tag into the document, but only when an
        /// anchor is selected and its data object value is valid. Otherwise it only logs entry and
        /// exit.
        /// </summary>
        private void UpdateContextualInputValue()
        {
            // The shared lock object serializes this edit with any other code locking the same
            // object, so two updates cannot interleave their flag and cursor changes.
            lock (_lockObject)
            {
                Logger.DebugFormat("UpdateContextualInputValue() entered");

                if (ContextualSelectedTagAnchor != null && ContextualSelectedTagDataObjectValueIsValid)
                {
                    // Saving and selection monitoring are switched off for the edit and switched
                    // back on at the end, in reverse order.
                    CanSaveDocument = false;
                    SelectionMonitoringSuspended = true; //avoid selection change from inside

                    // The cursor is saved before the inline tag update and restored after the
                    // restyle, so the user's caret position survives the document edit.
                    SaveCursorPosition();

                    //This is place of actual document editing, it should happen first
                    UpdateInlineTags(new List<string>() { ContextualSelectedTagAnchor.Id });
                    // The restyle is limited to the single anchor just updated.
                    RefreshTagVisualStylesInternal(new List<string>() { ContextualSelectedTagAnchor.Id });

                    RestoreCursorPosition();

                    SelectionMonitoringSuspended = false;
                    CanSaveDocument = true;
                }
                Logger.DebugFormat("UpdateContextualInputValue() exited");
            }
        }

        /// <summary>
        /// Deletes cell selection so next TAB selects fresh row only
        /// </summary>
        private void ClearTableCellSelection()
        {
            _tdevm.ClearCellSelection();
        }

        /// <summary>
        /// Only the current segment's selections are cleared.
        /// </summary>
        private void ClearSegmentContentSelection()
        {
            CurrentDocument.CurrentSegment.NewContent.Selections.Clear();
        }

        /// <summary>
        /// Each command is a single static instance shared by all view model instances and is built
        /// here with no arguments.
        /// </summary>
        public static readonly LateBindCommand SaveFile = new LateBindCommand();

        public static readonly LateBindCommand SaveFileAs = new LateBindCommand();

        public static readonly LateBindCommand OpenFile = new LateBindCommand();

        public static readonly LateBindCommand CloseFile = new LateBindCommand();

        public static readonly LateBindCommand PrintDocument = new LateBindCommand();

        public static readonly LateBindCommand PrintPreviewDocument = new LateBindCommand();

        public static readonly LateBindCommand OpenNewDocumentWizard = new LateBindCommand();

        public static readonly LateBindCommand PeriodContext = new LateBindCommand();

        public static readonly LateBindCommand EntityContext = new LateBindCommand();

        public static readonly LateBindCommand CurrencyUnits = new LateBindCommand();

        public static readonly LateBindCommand OtherUnits = new LateBindCommand();

        public static readonly LateBindCommand Options = new LateBindCommand();

        public static readonly LateBindCommand RunReviewReport = new LateBindCommand();

        public static readonly LateBindCommand SetFocus = new LateBindCommand();

        public static readonly LateBindCommand AutoTagTableContent = new LateBindCommand();

        public static readonly LateBindCommand ConfigureTable = new LateBindCommand();

        public static readonly LateBindCommand ShowFormattedTableDialog = new LateBindCommand();

        public static readonly LateBindCommand EditTemplate = new LateBindCommand();

        public static readonly LateBindCommand DeleteTemplate = new LateBindCommand();

        public static readonly LateBindCommand ShowTemplateInFolder = new LateBindCommand();

        public static readonly LateBindCommand ApplyTableRowFormatting = new LateBindCommand();

        public static readonly LateBindCommand ShowDataConnectionManagerDialog = new LateBindCommand();

        public static readonly LateBindCommand FieldBasedTOC = new LateBindCommand();

        public static readonly LateBindCommand ShowOrganisations = new LateBindCommand();

        public static readonly LateBindCommand ShowReportingTypes = new LateBindCommand();

        public static readonly LateBindCommand ShowCreateExcelDPMAdaptorsDialog = new LateBindCommand();

        public static readonly LateBindCommand FindUnMappedDataObjects = new LateBindCommand();

        public static readonly LateBindCommand ModeIndependentInsertTag = new LateBindCommand();

        public static readonly LateBindCommand ImportVariableRowTemplates = new LateBindCommand();

        public static readonly LateBindCommand ExportDPMTablesToExcel = new LateBindCommand();

        public static readonly LateBindCommand UpdateImportTemplate = new LateBindCommand();

        public static readonly LateBindCommand UpdateAllCalculations = new LateBindCommand();

        private delegate void FileOpenner();

        /// <summary>
        /// Takes the new adaptor type first and the old one second.
        /// </summary>
        private delegate void DialogOpenner(string newAdaptorType, string oldAdaptorType);


        private delegate void AsyncVoidMethodCaller();


        /// <summary>
        /// Keeps only the document periods whose Type equals the tag's period reference type. A tag
        /// whose reference has type X yields only periods of type X, and the result is empty when
        /// none match. The query is lazy, so it reads CurrentDocument.Periods each time it is
        /// enumerated.
        /// </summary>
        private IEnumerable<XbrlPeriod> GetPeriodsMatchingTagPeriodType(IXbrlTag t)
        {
            return CurrentDocument.Periods.Where(p => p.Type == t.PeriodReference.Type);
        }
    }
}
