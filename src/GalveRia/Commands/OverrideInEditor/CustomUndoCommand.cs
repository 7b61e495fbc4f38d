/*
 * Wraps the rich edit undo command to gate when it is enabled and to post-process the document
 * after it runs. UpdateUIStateCore disables undo unless the control is a RichEditControl inside a
 * visible Grid, and a read-only control stays enabled only for a General segment.
 * NotifyBeginCommandExecution snapshots styles and report options into fields.
 * NotifyEndCommandExecution hands those snapshots to their processors and raises a
 * tags-synchronization event, so each end relies on the snapshots taken at the preceding begin.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.Xpf.RichEdit;
using EnsureThat;
using Common.Events;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using IRichEditControl = DevExpress.XtraRichEdit.IRichEditControl;
using Data.DocumentSegments;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using Common.DevExpressExtensions;

namespace GalveRia.Commands.OverrideInEditor
{
   [ExcludeFromCodeCoverage]
   internal sealed class CustomUndoCommand : UndoCommand
   {
      #region Private fields

      private readonly ICurrentDocumentService _currentDocumentService;
      private readonly IRaSegmentHierarchyService _segmentHierarchyService;
      private readonly IStylesSnapshotProcessor _stylesSnapshotProcessor;
      private readonly IReportOptionsSnapshotProcessor _reportOptionsSnapshotProcessor;

      /// <summary>
      /// Set at each begin notification and read at the matching end.
      /// </summary>
      private StylesSnapshot _stylesSnapshot;
      private ReportOptionsSnapshot _reportOptionsSnapshot;

      #endregion // Private fields

      #region Constructors

      public CustomUndoCommand(IRichEditControl control, ICurrentDocumentService currentDocumentService, IRaSegmentHierarchyService segmentHierarchyService, IStylesSnapshotProcessor stylesSnapshotProcessor, IReportOptionsSnapshotProcessor reportOptionsSnapshotProcessor)
        : base(control)
      {
         // EnsureThat guards reject null services when the command is built.
         Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
         Ensure.That(segmentHierarchyService, "segmentHierarchyService").IsNotNull();
         Ensure.That(stylesSnapshotProcessor, "stylesSnapshotProcessor").IsNotNull();
         Ensure.That(reportOptionsSnapshotProcessor, "reportOptionsSnapshotProcessor").IsNotNull();

         _currentDocumentService = currentDocumentService;
         _segmentHierarchyService = segmentHierarchyService;
         _stylesSnapshotProcessor = stylesSnapshotProcessor;
         _reportOptionsSnapshotProcessor = reportOptionsSnapshotProcessor;
      }

      #endregion // Constructors

      #region Overrides

      protected override void UpdateUIStateCore(ICommandUIState state)
      {
         // The base state is computed first and then overridden by the checks below.
         base.UpdateUIStateCore(state);

         var uiState = state;
         var richEditControl = Control as RichEditControl;
         if (richEditControl == null || (richEditControl.Parent as Grid)?.IsVisible != true)
         {
            uiState.Enabled = false;
            return;
         }

         // Reduces to ReadOnly and segment type not General. For example, a read-only control in a
         // General segment passes on to the history check, while one with no current document gets
         // null, which is not General, and is disabled.
         if (richEditControl.ReadOnly && (!richEditControl.ReadOnly || TryGetCurrentSegmentType() != SegmentType.General))
         {
            uiState.Enabled = false;
            return;
         }

         uiState.Enabled = CanPerformHistoryOperation(DocumentModel.History);
      }

      protected override void NotifyBeginCommandExecution(ICommandUIState state)
      {
         // Taken before the base notification, so they capture the document as it is at that
         // point.
         _stylesSnapshot = new StylesSnapshot(this.Control.Document);
         _reportOptionsSnapshot = new ReportOptionsSnapshot(this.Control.Document);

         base.NotifyBeginCommandExecution(state);
      }

      protected override void NotifyEndCommandExecution(ICommandUIState state)
      {
         // Processing runs before the base end notification.
         _stylesSnapshotProcessor.Process(this.Control.Document, _stylesSnapshot);
         _reportOptionsSnapshotProcessor.Process(_reportOptionsSnapshot);
         DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

         base.NotifyEndCommandExecution(state);
      }

      #endregion //Overrides

      #region Private methods

      private SegmentType? TryGetCurrentSegmentType()
      {
         // Without a current document no segment type is known, and the caller treats that as not
         // General.
         var document = _currentDocumentService.CurrentDocument;
         if (document == null)
         {
            return null;
         }

         // Looks up the type of the document's current segment by document id and segment id.
         return _segmentHierarchyService.Execute(
                                             new GetSegmentTypeQuery(document.Id,
                                                                     document.CurrentSegment.SegmentId));
      }

      #endregion //Private methods
   }
}
