/*
 * Holds the editable settings shared by the create and edit dialogs for a segment: section type,
 * page numbering, links to the previous section's header and footer, table-of-contents entry and
 * level, and the template-to-report options. Several setters keep dependent values consistent.
 * Changing the segment type refreshes which options are available and resets page numbers and
 * section links, clearing the table-of-contents entry resets its level, and allowing report edits
 * turns cascading off. The document type is captured once at construction from the current
 * document.
 */
using System;
using DocumentSegments.Converters;
using DocumentSegments.Models;
using DocumentSegments.Repositories;
using DocumentSegments.Services;
using Data.DocumentSegments;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal abstract class EditOrCreateNewSegmentDialogViewModelBase : EditOrCreateNewSegmentItemDialogViewModelBase, IEditOrCreateNewSegmentDialogViewModel
    {
        private bool _linkToPreviousSectionHeader;
        private bool _linkToPreviousSectionFooter;
        private bool _shouldAllowSegmentContentToBeEditedInReports;
        private string _tableOfContentsEntry;
        /// <summary>
        /// Defaults give a new dialog a section, cascading enabled and level 1; cascading true
        /// matches report editing starting false, the inverse pair that the setter below maintains.
        /// </summary>
        private SegmentType _segmentType = SegmentType.Section;
        private bool _shouldCascadeSegmentChangesFromTemplateToReports = true;
        private int _tableOfContentsEntryLevel = 1;

        protected EditOrCreateNewSegmentDialogViewModelBase(
            SegmentItemTagContainerViewModel segmentItemTagContainerViewModel, 
            IRaSegmentHierarchyService segmentHierarchyService, 
            IRaCurrentDocumentService raCurrentDocumentService, 
            IRaSegmentItemConverter segmentItemConverter, 
            ISuppressionRuleRepository suppressionRuleRepository, 
            IDocumentEditorState documentEditorState,
            IRaSegmentItemContainerViewModel parent, 
            Func<PageNumberSettingsViewModel> pageNumberSettingsViewModelFactory,
            IApplicationModeState applicationModeState) :
            base(segmentItemTagContainerViewModel, segmentHierarchyService, raCurrentDocumentService, segmentItemConverter, 
                suppressionRuleRepository, documentEditorState, parent, applicationModeState)
        {
            // The factory is invoked once per dialog; the current document must already be set,
            // because its DocumentType is read and cast here and never refreshed.
            PageNumberSettings = pageNumberSettingsViewModelFactory();
            DocumentType = (DocumentType)raCurrentDocumentService.CurrentDocument.DocumentType;
        }

        #region IEditOrCreateNewSegmentDialogViewModel
        public IPageNumberSettingsViewModel PageNumberSettings { get; }
        public bool CanSetupPageNumbers => Data.DocumentSegments.SegmentTypeExtensions.IsSection(SegmentType);

        public virtual bool CanSetLinksToPreviousSection => Data.DocumentSegments.SegmentTypeExtensions.IsSection(SegmentType);

        public bool CanSetupTemplateSettings => DocumentType == DocumentType.Template;

        /// <summary>
        /// True for templates, and for reports only while the editor state says the current
        /// document is linked to a template; it is computed on each read, and this class raises no
        /// change notification for it.
        /// </summary>
        public bool IsTemplateSettingsSetupAvailable => DocumentType == DocumentType.Template || (DocumentType == DocumentType.Report && DocumentEditorState.IsCurrentDocumentLinkedToTemplate);

        public DocumentType DocumentType { get; }

        public string TableOfContentsEntry
        {
            get => _tableOfContentsEntry;
            set
            {
                if (!SetValue(ref _tableOfContentsEntry, value))
                {
                    return;
                }

                // A non-blank entry enables the level editor; for example "Intro" enables it,
                // while null, empty or "   " disables it and also resets the level to 1 below.
                CanTableOfContentsEntryLevelBeChanged = !string.IsNullOrWhiteSpace(_tableOfContentsEntry);
                OnPropertyChanged(nameof(CanTableOfContentsEntryLevelBeChanged));

                if (string.IsNullOrWhiteSpace(_tableOfContentsEntry))
                {
                    TableOfContentsEntryLevel = 1;
                }
            }
        }

        public bool CanTableOfContentsEntryLevelBeChanged { get; set; }
        public int TableOfContentsEntryLevel
        {
            get => _tableOfContentsEntryLevel;
            set => SetValue(ref _tableOfContentsEntryLevel, value);
        }

        public SegmentType SegmentType
        {
            get => _segmentType;
            set
            {
                // Nothing below runs when SetValue reports no change, so reassigning the current
                // type leaves links and page numbers untouched.
                if (!SetValue(ref _segmentType, value))
                {
                    return;
                }
                
                OnPropertyChanged(nameof(CanSetupPageNumbers));
                OnPropertyChanged(nameof(CanSetLinksToPreviousSection));
                
                // Every real type change overwrites both link flags through
                // UpdatePreviousSectionLinksSettings, so link values set before the type changes
                // are lost.
                UpdatePageNumberSettings();
                UpdatePreviousSectionLinksSettings();
            }
        }

        public bool LinkToPreviousSectionHeader
        {
            get => _linkToPreviousSectionHeader;
            set => SetValue(ref _linkToPreviousSectionHeader, value);
        }

        public bool LinkToPreviousSectionFooter
        {
            get => _linkToPreviousSectionFooter;
            set => SetValue(ref _linkToPreviousSectionFooter, value);
        }

        public bool ShouldAllowSegmentContentToBeEditedInReports
        {
            get => _shouldAllowSegmentContentToBeEditedInReports;
            set
            {
                if (_shouldAllowSegmentContentToBeEditedInReports.Equals(value))
                {
                    return;
                }
                
                _shouldAllowSegmentContentToBeEditedInReports = value;
                OnPropertyChanged(nameof(ShouldAllowSegmentContentToBeEditedInReports));

                // Keeps the two template options inverse when this one changes: allowing edits in
                // reports (true) turns cascading off, and disallowing turns it back on; cascading
                // can still be set on its own afterwards.
                ShouldCascadeSegmentChangesFromTemplateToReports = !value;
            }
        }

        public bool ShouldCascadeSegmentChangesFromTemplateToReports
        {
            get => _shouldCascadeSegmentChangesFromTemplateToReports;
            set
            {
                if (_shouldCascadeSegmentChangesFromTemplateToReports.Equals(value))
                {
                    return;
                }
                
                _shouldCascadeSegmentChangesFromTemplateToReports = value;
                OnPropertyChanged(nameof(ShouldCascadeSegmentChangesFromTemplateToReports));
            }
        }
        #endregion

        protected override SegmentItemType GetSegmentItemType() => SegmentItemType.Segment;

        private void UpdatePageNumberSettings()
        {
            if (!CanSetupPageNumbers)
            {
                PageNumberSettings.Reset();
            }
        }

        /// <summary>
        /// Uses the virtual CanSetLinksToPreviousSection, so an override that excludes more cases
        /// also gets both flags cleared; when links are allowed, the default is footer linked and
        /// header not.
        /// </summary>
        private void UpdatePreviousSectionLinksSettings()
        {
            if (!CanSetLinksToPreviousSection)
            {
                LinkToPreviousSectionHeader = false;
                LinkToPreviousSectionFooter = false;
            }
            else
            {
                LinkToPreviousSectionHeader = false;
                LinkToPreviousSectionFooter = true;
            }
        }
    }
}
