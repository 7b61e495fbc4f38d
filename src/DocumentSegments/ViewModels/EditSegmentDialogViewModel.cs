/*
 * Dialog state for editing an existing segment. The constructor copies the segment view model into
 * this dialog through the converter, prepares the tag container for the segment's Id and, once
 * suppression rules load, selects the segment's current rule. Confirming runs an edit command
 * built from the dialog on a background task and raises a domain event when the report-editing
 * permission changed. The first segment never offers links to a previous section.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Events;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Converters;
using DocumentSegments.Repositories;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal sealed class EditSegmentDialogViewModel : EditOrCreateNewSegmentDialogViewModelBase, IEditSegmentDialogViewModel
    {
        private readonly IRaSegmentViewModel _segment;

        public EditSegmentDialogViewModel(IRaSegmentViewModel segment, 
                                        SegmentItemTagContainerViewModel segmentItemTagContainer, 
                                        IRaSegmentHierarchyService segmentHierarchyService, 
                                        IRaCurrentDocumentService raCurrentDocumentService, 
                                        IRaSegmentItemConverter segmentItemConverter, 
                                        ISuppressionRuleRepository suppressionRuleRepository, 
                                        IDocumentEditorState documentEditorState, 
                                        IRaSegmentItemContainerViewModel parent, 
                                        Func<PageNumberSettingsViewModel> pageNumberSettingsFactory,
                                        IApplicationModeState applicationModeState) :
            base(segmentItemTagContainer, segmentHierarchyService, raCurrentDocumentService, 
                segmentItemConverter, suppressionRuleRepository, documentEditorState, parent, pageNumberSettingsFactory,
            applicationModeState) 
        {
            Ensure.That(segment, nameof(segment)).IsNotNull();

            _segment = segment;
            
            // Runs before mapping, so a first segment's link flags are cleared on the source view
            // model itself and the dialog then copies false for both.
            ResetFirstSegmentLinksToPreviousSection();

            InitializeMembers();
            AttachHandlers();
        }

        private void ResetFirstSegmentLinksToPreviousSection()
        {
            if (_segment.IsFirstSegment())
            {
                _segment.LinkToPreviousSectionHeader = false;
                _segment.LinkToPreviousSectionFooter = false;
            }
        }

        private void InitializeMembers()
        {
            Id = _segment.Id;

            SegmentItemConverter.Map(_segment, this);
            
            // Follows the Id assignment so the tag container is initialized with the segment's Id
            // rather than the freshly generated Guid.
            SegmentItemTagContainer.Initialize(Id.ToString());
        }

        private void AttachHandlers()
        {
            // Selects the rule whose Id equals the segment's SuppressionRuleId; if none matches,
            // SuppressionRule becomes null.
            SuppressionRulesLoaded += (o, e) => SuppressionRule = SuppressionRules.FirstOrDefault(sr => sr.Id == _segment.SuppressionRuleId);            
        }
        
        public override bool IsEditingMode => true;

        protected override async Task DoConfirmAsync()
        {
            IsBusy = true;
            var command = GetEditSegmentCommand();

            try
            {
                await Task.Run(() =>
                {
                    SegmentHierarchyService.Execute(command);
                });
            }
            finally
            {
                IsBusy = false;
            }
                        
            // Runs only after the command succeeds; an exception from Execute propagates once
            // IsBusy is reset, skipping both the event and the base confirmation.
            RaiseSegmentReadOnlyStatusChangedEventIfNecessary(command);

            await base.DoConfirmAsync();
        }

        private EditSegmentCommand GetEditSegmentCommand()
        {
            var command = new EditSegmentCommand(RaCurrentDocumentService.CurrentDocument.Id);
            SegmentItemConverter.Map(this, command);
            return command;
        }

        /// <summary>
        /// Adds the first-segment case, which the base UpdatePreviousSectionLinksSettings also
        /// sees: switching a first segment to a section clears both links instead of linking the
        /// footer.
        /// </summary>
        public override bool CanSetLinksToPreviousSection => Data.DocumentSegments.SegmentTypeExtensions.IsSection(SegmentType) && !_segment.IsFirstSegment();

        private void RaiseSegmentReadOnlyStatusChangedEventIfNecessary(EditSegmentCommand command)
        {
            // Compares the segment view model's flag with the edited value; for example, false on
            // the segment and true in the dialog raises one SegmentReadOnlyStatusChangedEvent for
            // this document and segment, while equal values raise nothing.
            if (_segment.ShouldAllowSegmentContentToBeEditedInReports != command.ShouldAllowSegmentContentToBeEditedInReports)
            {
                DomainEvents.Raise(new SegmentReadOnlyStatusChangedEvent(command.DocumentId, _segment.Id));
            }
        }
    }
}
