/*
 * Keeps the tag panels in step with the editor selection, and drives the busy indicator, caret
 * save and restore, and period, entity and format changes on tag anchors. Selection changes reach
 * ForceSelectionChanged, which calls UpdateTagsUnderCursor unless monitoring is suspended. That
 * method finds the anchor bookmarks the selection touches, resolves their tags (or the outermost
 * tuple holding them), and refills TagsForEdit and ContextualSelectedTags. _dataTagAnchors and the
 * UpdateTagsUnderCursorRunning flag are shared with the other members. SaveCursorPosition must run
 * before RestoreCursorPosition, and SuspendBulkChangeEvents is meant to be paired with
 * ResumeBulkChangeEvents.
 */
using DevExpress.XtraRichEdit.API.Native;
using Kent.Boogaart.HelperTrinity.Extensions;
using log4net;
using Common;
using Common.DevExpressExtensions;
using Common.Helpers;
using Data;
using Data.Interfaces;
using GalveRia.Properties;
using GalveRia.TaggingInfrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using TaxonomyData;
using TaxonomyData.Enums;
using Telerik.Windows.Documents.Model;

namespace GalveRia
{
    public partial class ApplicationMenuViewModel
    {
        /// <summary>
        /// Rebuilds the anchor ids and tags under the current selection from scratch and raises the
        /// bound properties once the rebuild is complete.
        /// </summary>
        private void UpdateTagsUnderCursor()
        {
            Logger.DebugFormat("Entering UpdateTagsUnderCursor()");
            // While this flag is true, RefreshTagsForEdit raises nothing, so bindings do not read
            // the half-built collections; it is cleared just before the method returns.
            UpdateTagsUnderCursorRunning = true;

            // Captured before _dataTagAnchors is cleared, so a notification still goes out when
            // the cursor leaves tagged anchors and the new set is empty.
            var hadTagsPreviously = _dataTagAnchors.Count > 0;
            
            EnsureTablesDocumentEditorViewModelNotNull();

            if (IsHeaderOrFooterEditorType)
            {
                CurrentDocument.EnsureValidDataModel(false);
            }

            // Start returns a key string that must be handed to Stop; this timing covers the
            // bookmark scan and the clearing of the collections.
            string linqQueriesStopWatch = PerformanceHelper.Start("UpdateTagsUnderCursor() : LINQ queries completed");

            List<string> anchorIdsCoveringSelection = [];
            
            // DPM documents skip the scan, so the list stays empty and the limit check below sends
            // them to the cell-based branch.
            if (CurrentDocument is not null && CurrentDocument.IsDPMDocument == false)
            {
                Document document = CurrentDocument.CurrentSegment.NewContent;
                foreach (Bookmark bookmark in document.Bookmarks.Where(b => b.IsAnchorBookmark()))
                {
                    // An anchor counts as covered when some selection starts before the bookmark's
                    // end and reaches at least its start. For a bookmark over 10..20, a caret at 15
                    // or a selection 12..18 or 5..25 counts, but a caret at 20 does not.
                    if (document.Selections.Any(s => s.Start < bookmark.Range.End && s.End >= bookmark.Range.Start))
                    {
                        anchorIdsCoveringSelection.Add(bookmark.GetTagAnchorId());
                    }
                }
            }
            
            _dataTagAnchors.Clear();
            List<IXbrlDisplayItem> stagingTags = new List<IXbrlDisplayItem>();
            
            TagsForEdit.Clear();
            // In DPM documents the contextual list is not cleared, and nothing is staged for it
            // below, so it keeps its previous contents.
            if (CurrentDocument is not null && !CurrentDocument.IsDPMDocument)
            {
                ContextualSelectedTags.Clear();
            }

            PerformanceHelper.Stop(linqQueriesStopWatch);

            // Tags are resolved only when the covered anchors are within TagSelectionLimit. With a
            // limit of 50, a selection covering 60 anchors takes the else branch: _dataTagAnchors
            // gets the table's selected cell ids, and TagsForEdit ends up empty.
            if ((anchorIdsCoveringSelection.Count <= Common.CustomAppSettingsSectionBase<MainAppSettings>.Current.TagSelectionLimit) &&
                _currentDocumentService.CurrentDocument != null  &&  !_currentDocumentService.CurrentDocument.IsDPMDocument)
            {
                var filterStopWatch = PerformanceHelper.Start("UpdateTagsUnderCursor() : Filtering completed");

                foreach (string anchorId in anchorIdsCoveringSelection)
                {
                    // The same anchor id can arrive more than once, so this check keeps
                    // _dataTagAnchors free of duplicates.
                    if (!_dataTagAnchors.Contains(anchorId))
                    {
                        _dataTagAnchors.Add(anchorId);
                    }
                    
                    foreach (string tagId in _currentDocumentService.CurrentDocument.TagAnchors.Find(anchorId).Tags)
                    {
                        // Empty tag ids on an anchor are skipped rather than looked up.
                        if (string.IsNullOrEmpty(tagId)) continue;
                        
                        var tag = _currentDocumentService.CurrentDocument.XbrlTags.Find(tagId);
                        // A tag that belongs to no tuple is staged as it is. Otherwise the
                        // TupleRef chain is followed to the top: for tag T in tuple A, with A
                        // inside tuple B and B having no TupleRef, B is staged.
                        if (string.IsNullOrEmpty(tag.TupleRef))
                        {
                            if (!stagingTags.Contains(tag))
                            {
                                stagingTags.Add(tag);
                            }
                        }
                        else
                        {
                            var tuple = _currentDocumentService.CurrentDocument.XbrlTuples.Find(tag.TupleRef);
                            while (!string.IsNullOrEmpty(tuple.TupleRef))
                            {
                                tuple = _currentDocumentService.CurrentDocument.XbrlTuples.Find(tuple.TupleRef);
                            }
                            // Several covered tags can lead to the same outermost tuple, so the
                            // Contains check stages it only once.
                            if (!stagingTags.Contains(tuple))
                            {
                                stagingTags.Add(tuple);
                            }
                        }
                    }
                }

                PerformanceHelper.Stop(filterStopWatch);
            }
            else
            {
                // This branch handles DPM documents, selections over the limit, and a missing
                // document.
                _dataTagAnchors.AddRange(_tdevm.SelectedCellAnchorIds);
            }

            var automaticSelectionStopWatch = PerformanceHelper.Start("UpdateTagsUnderCursor() : Automatic selection completed");
            // The same staged items fill both the edit list and the contextual list, in the same
            // order.
            stagingTags.ForEach(row => _tagsForEdit.Add(row));
            PerformanceHelper.Stop(automaticSelectionStopWatch);

            var contextualSelectionStopWatch = PerformanceHelper.Start("UpdateTagsUnderCursor() : Contextual selection completed");
            stagingTags.ForEach(row => ContextualSelectedTags.Add(row));
            PerformanceHelper.Stop(contextualSelectionStopWatch);

            OnPropertyChanged("TagsForEdit");
            OnPropertyChanged("TagsSelected");
            // Raised when the selection sits on anchors that carry no tags, or when anchors were
            // under the cursor before this pass, so the panel can empty itself.
            if ((TagsForEdit.Count == 0 && _dataTagAnchors.Count > 0) | hadTagsPreviously)
            {
                // We're on an anchor, but no tags
                OnPropertyChanged("ContextualSelectedTagDataObject");
            }
            UpdateTagsUnderCursorRunning = false;
            Logger.DebugFormat("Exiting UpdateTagsUnderCursor()");
        }

        /// <summary>
        /// When the editor reports an unsuitable selection, only the anchors and TagsForEdit are
        /// cleared and notified; CanApplyBorderToTable is not raised on that path.
        /// </summary>
        internal void ForceSelectionChanged()
        {
            if (!NewEditor.IsSuitableSelection())
            {
                _dataTagAnchors.Clear();
                TagsForEdit.Clear();

                OnPropertyChanged("TagsForEdit");
                return;
            }
            
            // With monitoring suspended, the tag lists keep their last state, but the border
            // command is still re-evaluated.
            if (!SelectionMonitoringSuspended)  UpdateTagsUnderCursor();
            OnPropertyChanged("CanApplyBorderToTable");
        }

        /// <summary>
        /// Resets every contextual selection object. The tag list and the anchor are written
        /// through their backing fields, so their notifications are raised by hand here.
        /// </summary>
        public void ClearAllSelectionObjects()
        {
            _contextualSelectedTags.Clear();
            OnPropertyChanged("ContextualSelectedTags");

            _contextualSelectedTagAnchor = null;
            OnPropertyChanged("ContextualSelectedTagAnchor");

            ContextualSelectedTag = null;
            OnPropertyChanged("ContextualSelectedTag");

            // These members are assigned through their properties, and no explicit notification is
            // raised for them here.
            ContextualSelectedTagEntity = null;
            ContextualSelectedTagHypercubes.Clear();
            ContextualSelectedTagItems.Clear();
            ContextualSelectedTagPeriod = null;
            ContextualSelectedTagUnit = null;
        }

        public XbrlPeriod GetPeriodReference(PeriodType periodType, PeriodRole labelType)
        {
            // Uses the view model's current period category as the default category.
            return GetPeriodReference(periodType, labelType, CurrentPeriodCategoryId);
        }

        public XbrlPeriod GetPeriodReference(PeriodType periodType, PeriodRole labelType, int periodCategoryID)
        {
            return Data.Helpers.TaggingHelper.GetPeriodReference(Periods, periodType, labelType, periodCategoryID);
        }

        public XbrlUnit TryFindCurrency(string code)
        {
            // Looks the code up among currency units keyed by numerator value and returns null
            // when there is no match.
            return _currencyByNumeratorValue.TryGetValue(code, out XbrlUnit unit) ? unit : null;
        }

        internal void OnEntitiesChanged()
        {
            OnPropertyChanged("Entities");
        }

        internal IQuickTableSettings GetQuickTableSettings()
        {
            // Starts from the document's table settings, then overlays the current currency and
            // entity and the author's default destination scale.
            return new QuickTableSettings(CurrentDocument.TableSettings)
                       {
                           Currency = CurrentCurrency,
                           Entity = CurrentEntity,
                           Scale = CurrentDocument.AuthorSettings.DefaultDestinationScale
                       };
        }

        internal void RefreshTagsForEdit()
        {
            // Skipped during a rebuild, and skipped when there is nothing to show, to avoid
            // redundant rebinding.
            if (UpdateTagsUnderCursorRunning == false)
            {
                if (TagsForEdit.Count > 0)
                    OnPropertyChanged("TagsForEdit");
            }

        }

        /// <summary>
        /// Writes the chosen hypercube dimensions to the selected tag, or to every selected tag
        /// when several are selected. Dimensions go to SegmentContent when the complete hypercube's
        /// context element is Segment, and to ScenarioContent when it is Scenario. The other side
        /// gets a new empty collection, and when the element is neither, both sides do.
        /// </summary>
        internal void ApplyContextualSelectedTagHypercubes()
        {
            if (MultipleTagsSelected == false)
            {
                if (ContextualSelectedTag is not null)
                {
                    bool hypercubeScenarioIsValid =
                        ContextualSelectedTagHypercubes
                            .ValidateMinimumOneCompleteHypercube().ContextElement == ContextElementType.Segment;

                    // The same dimensions collection instance is assigned to whichever side is
                    // valid.
                    ObservableCollection<BaseDomainMemberReference> dimensions = _taxonomyViewModel.GetSelectedDimensionReferences(ContextualSelectedTagHypercubes);

                    ContextualSelectedTag.SegmentContent = hypercubeScenarioIsValid == true ? dimensions : new ObservableCollection<BaseDomainMemberReference>();

                    hypercubeScenarioIsValid =
                        ContextualSelectedTagHypercubes
                            .ValidateMinimumOneCompleteHypercube().ContextElement == ContextElementType.Scenario;

                    ContextualSelectedTag.ScenarioContent = hypercubeScenarioIsValid == true ? dimensions : new ObservableCollection<BaseDomainMemberReference>();
                }
            }
            else
            {
                // this is basically a macro/batch edit
                ObservableCollection<BaseDomainMemberReference> dimensions = _taxonomyViewModel.GetSelectedDimensionReferences(ContextualSelectedTagHypercubes);
                // A snapshot of the selected tag data, taken before each item is modified.
                List<XbrlTagData> xtdList = GetSelectedTagData().ToList();
                var list = new List<string>();
                foreach (XbrlTagData data in xtdList)
                {

                    bool hypercubeScenarioValid =
                        ContextualSelectedTagHypercubes
                            .ValidateMinimumOneCompleteHypercube().ContextElement == ContextElementType.Segment;
                    
                    data.SegmentContent = hypercubeScenarioValid == true ? dimensions : new ObservableCollection<BaseDomainMemberReference>();

                    hypercubeScenarioValid =
                        ContextualSelectedTagHypercubes.ValidateMinimumOneCompleteHypercube().ContextElement ==
                        ContextElementType.Scenario;

                    data.ScenarioContent = hypercubeScenarioValid == true ? dimensions : new ObservableCollection<BaseDomainMemberReference>();
                    list.Add(data.AnchorRef);
                }

                // In the batch case the contextual tag is refreshed after all items are written,
                // so it reflects the new content.
                UpdateContextualSelectedTag();
            }
            OnPropertyChanged("ContextualSelectedTag");
            // Raised on both paths, after the contextual tag notification.
            CloseSecondaryTagsSplitButton.Raise(this, new EventArgs());
        }

        public void ContextualSelectedDateTagHasError(bool isDateValid)
        {
            // Makes bound views re-read the contextual value in both its display form and its
            // invariant-culture form.
            OnPropertyChanged("ContextualSelectedTagDataObjectValue");
            OnPropertyChanged("ContextualSelectedTagDataObjectInvariantCultureValue");
        }

        public void SelectApplicationMenuSecondaryTagsTreeViewItem(IDomainMemberNode node)
        {
            // The node itself is passed as the event sender, so handlers get it from the sender
            // argument.
            SelectSecondaryTagsTreeViewItem.Raise(node, new EventArgs());
        }

        public void SetFocusToFontSize()
        {
            FocusToFontSize.Raise(this, new EventArgs());
        }

        /// <summary>
        /// This method refresh the style of all tags in the active document 
        /// </summary>
        /// <param name="selectedTagsOnly">If true only refreshes the style of the selected tags, otherwise all the tags</param>
        internal void RefreshTagVisualStyles(bool selectedTagsOnly)
        {
            IEnumerable<string> anchorIds;
            // Selected-only uses the range starts inside the selection. Otherwise DPM documents
            // take every id from the anchor store, and other documents take every range start in
            // the segment content, or none when there is no content.
            if (selectedTagsOnly)
            {
                IEnumerable<DataTagAnnotationRangeStart> range = CurrentDocument.CurrentSegment.Content.GetSelectedElements<DataTagAnnotationRangeStart>();
                anchorIds = range.Select(container => container.TagIdRef).ToList();
            }
            else if (CurrentDocument.IsDPMDocument)
            {
                anchorIds = CurrentDocument.TagAnchors.GetAllAnchorIds();
            }
            else
            {
                anchorIds = CurrentDocument.CurrentSegment.Content == null ?
                        new List<string>() : CurrentDocument.CurrentSegment.Content.EnumerateChildrenOfType<DataTagAnnotationRangeStart>()
                                                                                   .Select(container => container.TagIdRef)
                                                                                   .ToList();
            }

            // Materialised so it can be passed as an IReadOnlyCollection.
            RefreshTagVisualStylesInternal(anchorIds.ToList());
        }

        /// <summary>
        /// Convenience overload without a header document.
        /// </summary>
        internal void RefreshTagVisualStylesInternal(IReadOnlyCollection<string> tagAnchorIds) => RefreshTagVisualStylesInternal(tagAnchorIds, null);

        internal void RefreshTagVisualStylesInternal(IReadOnlyCollection<string> containerIds, RadDocument headerDocument)
        {
            Logger.DebugFormat("Entering RefreshTagVisualStylesInternal(List<string> containerIds)");

            if (CurrentDocument is not null)
            {
                if (CurrentDocument.IsDPMDocument)
                {
                    // _tdevm must exist before its SelectedTable is read; with no table selected
                    // there are no DPM cells, so the method returns early.
                    EnsureTablesDocumentEditorViewModelNotNull();
                    if (_tdevm.SelectedTable == null)
                    {
                        return;
                    }

                    // DPM cells are gathered only for the selected table, identified by its
                    // reference id.
                    var c = CurrentDocument.TableCells
                        .GetCellsByTableId(_tdevm.SelectedTable.Reference.ReferenceId)
                        .Cast<IAnchorPresenter>()
                        .ToList();
                }
                else if (CurrentDocument.CurrentSegment.Content is not null)
                {
                    var c = CurrentDocument.CurrentSegment.Content.EnumerateAllChildrenOfType<DataTagAnnotationRangeStart>()
                                                                .Select(c => c as IAnchorPresenter).ToList();

                }
            }

            Logger.DebugFormat("Exiting RefreshTagVisualStylesInternal(List<string> containerIds)");
        }

        #region handling of tag changes for the above method

        internal void RefreshWindowTitle()
        {
            OnPropertyChanged("WindowTitle");
        }

        public void RefreshEditorBinding()
        {
            OnPropertyChanged("Editor");
        }

        public void SuspendBulkChangeEvents()
        {
            // Without a document there is nothing to suspend; the matching resume likewise returns
            // early.
            if (CurrentDocument is null)
                return;
            CurrentDocument.SuspendTagAnchorEvents();
        }

        public void ResumeBulkChangeEvents()
        {
            // Without a document there is nothing to resume and no anchors to refresh.
            if (CurrentDocument is null)
                return;
            CurrentDocument.ResumeTagAnchorEvents();
            // After resuming, anchor positions are recomputed and an "All" refresh is raised, so
            // consumers re-sync with any bulk changes made while events were suspended.
            RaiseAnchorCollectionChanged();
        }

        #endregion

        #region Busy Indication

        public void StartUILevelBusyIndicator()
        {
            StartUILevelBusyIndicator(Resources.ApplicationMenuViewModelDefaultBusyIndicatorMessage);
        }

        /// <summary>
        /// displayAfter is in milliseconds; the default of 100 sets DisplayAfter to 0.1 s. The
        /// state is set synchronously on the dispatcher at Send priority, and the UI is then pumped
        /// so the indicator can appear before the caller starts blocking work.
        /// </summary>
        public void StartUILevelBusyIndicator(string busyMessage, int displayAfter = 100)
        {
            DisplayAfter = TimeSpan.FromMilliseconds(displayAfter);

            base.Dispatcher.Invoke(() =>
            {
                Logger.DebugFormat("Busy Indicator engaged - {0}", busyMessage);
                BusyMessage = busyMessage;
                IsWorking = true;
                IsInterfaceEnabled = false;
            }, DispatcherPriority.Send);

            ForceUIPump();
        }

        public void EndUILevelBusyIndicator()
        {
            // Uses the same synchronous Send-priority dispatch as the start, but leaves
            // BusyMessage as it is.
            base.Dispatcher.Invoke(() =>
            {
                Logger.DebugFormat("Busy Indicator disengaged");
                IsWorking = false;
                IsInterfaceEnabled = true;
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Unlike the UI-level variant, this sets state on the calling thread, with no dispatcher,
        /// delay or UI pump; it pairs with FinishBusyIndicator.
        /// </summary>
        public void StartBusyIndicator(string busyMessage)
        {
            IsWorking = true;
            BusyMessage = busyMessage;
            IsInterfaceEnabled = false;
        }

        public void UpdateBusyIndicator(string busyMessage)
        {
            // Changes only the message and leaves the working and enabled state untouched.
            BusyMessage = busyMessage;
        }

        public void FinishBusyIndicator()
        {
            IsWorking = false;
            IsInterfaceEnabled = true;
        }

        #endregion

        #region Cursor position - Report content area
        /// <summary>
        /// Records what RestoreCursorPosition later replays. With no selection it stores the caret
        /// and a null end. Otherwise it stores the start of the first selection and the end of the
        /// last one.
        /// </summary>
        public void SaveCursorPosition()
        {
            _doesDocumentContainSelection = (NewEditor.Document.Selections.Count > 0);

            if (!_doesDocumentContainSelection)
            {
                _docPositionInt = NewEditor.Document.CaretPosition.ToInt();
                _docEndPositionInt = null;
            }
            else
            {
                SelectionCollection selectionCollection = NewEditor.Document.Selections;
                _docPositionInt = selectionCollection[0].Start.ToInt();
                _docEndPositionInt = selectionCollection[selectionCollection.Count - 1].End.ToInt();

                if (selectionCollection.Count == 1)
                {
                    // For a single selection, the length of the first anchor bookmark inside it is
                    // subtracted. For a selection 10..30 holding a 5-long anchor bookmark this
                    // gives 15, and with no anchor bookmark it gives 20.
                    _selectedTextLength = _docEndPositionInt.Value - _docPositionInt.Value
                                          - (NewEditor.Document.Bookmarks.Get(selectionCollection[0]).FirstOrDefault(b=>b.IsAnchorBookmark())?.Range.Length ?? 0);
                }
            }
        }

        public void RestoreCursorPosition()
        {
            try
            {
                // Replays the values captured by SaveCursorPosition, so it depends on that method
                // having run first.
                MoveCaret(_docPositionInt, _docEndPositionInt, _doesDocumentContainSelection);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed restore never reaches the
                // caller.
                Logger.DebugFormat("Exception thrown while restoring cursor!");
                Logger.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", ex, ex.Message, ex.StackTrace);
            }
        }

        #endregion

        #region force data tag update
        public void ForceUpdateDataTags()
        {
            UpdateDataTags.Raise(this, new EventArgs());
        }

        #endregion

        #region Tag and Output Visual styling
        #endregion

        #region Anchor context automation - on move to another anchor must check for time period and entity changes

        /* This is the case where the user selects and anchor and over-rides the time context tag logic
         * The logic deals with the above case.
         */
        public void UpdateTagsPeriod(string anchorId, string periodId)
        {
            UpdateTagsPeriod(anchorId, periodId, true);
        }

        /// <summary>
        /// The anchor and the period must both resolve before anything changes. If the anchor has
        /// tags, each tag stored under that anchor gets the period and is updated, and the store is
        /// saved once. The visual refresh runs even when the lookup fails, provided a document
        /// exists.
        /// </summary>
        public void UpdateTagsPeriod(string anchorId, string periodId, bool updateVisualStyles)
        {
            if (CurrentDocument is null)
            {
                return;
            }

            ITagAnchor ia = CurrentDocument.TagAnchors.TryFind(anchorId);

            // Matched by Id; when no period has that id, the anchor is left unchanged.
            XbrlPeriod period = CurrentDocument.Periods.FirstOrDefault(p => p.Id == periodId);
            if (ia != null && period != null)
            {
                ia.Data.TaggingContext.PeriodId = period.Id;
                ia.Data.TaggingContext.Period = period;

                if (ia.Tags.Any())
                {
                    foreach (IXbrlTag t in CurrentDocument.XbrlTags.GetTagsByAnchorRef(anchorId))
                    {
                        t.PeriodReference = period; // avoid a push off into infinity
                        CurrentDocument.XbrlTags.Update(t);
                    }

                    CurrentDocument.XbrlTags.SaveChanges();
                }
            }

            if (updateVisualStyles)
            {
                RefreshTagVisualStylesInternal(new List<string> { anchorId });
            }
        }

        /// <summary>
        /// Follows the same pattern as UpdateTagsPeriod, with two differences: the tagging context
        /// gets only EntityId, not the entity object, and no visual refresh is done.
        /// </summary>
        public void UpdateTagsEntity(string anchorId, string entityId)
        {
            if (CurrentDocument is null) return;

            ITagAnchor ia = CurrentDocument.TagAnchors.TryFind(anchorId);

            XbrlEntity entity = CurrentDocument.Entities.FirstOrDefault(e => e.Id == entityId);

            if (ia is null || entity is null) return;

            ia.Data.TaggingContext.EntityId = entity.Id;
            // An anchor without tags still has its context entity changed before this return.
            if (ia.Tags.Any() is false) return;

            foreach (IXbrlTag t in CurrentDocument.XbrlTags.GetTagsByAnchorRef(anchorId))
            {
                t.EntityRef = entityId;
                t.EntityReference = entity;
                CurrentDocument.XbrlTags.Update(t);
            }

            CurrentDocument.XbrlTags.SaveChanges();
        }

        #endregion

        internal void RaiseCancelGridEdits()
        {
            CancelGridEdit.Raise(this, new EventArgs());
        }

        internal void RaiseAnchorCollectionChanged()
        {
            // Positions are recomputed from the segment's new content before the event, so
            // handlers see current positions; a non-null CurrentDocument is required.
            _anchorPositionService.UpdateAnchorPositions(CurrentDocument, CurrentDocument.CurrentSegment.NewContent);

            RefreshAnchorBasedCollection
                .Raise(this, new RefreshAnchorBasedCollectionEventArgs { DataAdaptorType = "All" });
        }

        internal void RaiseSelectedTableChanged()
        {
            RefreshAnchorBasedCollection
                .Raise(this, new RefreshAnchorBasedCollectionEventArgs { DataAdaptorType = "SelectedTableChanged" });
        }

        internal void RaiseRefreshAnchorBasedCollections(string newAdaptorType, string oldAdaptorType)
        {
            // Each type is raised only when non-empty, with the new adaptor type first; both can
            // fire in one call.
            if (!string.IsNullOrEmpty(newAdaptorType))
                RefreshAnchorBasedCollection
                    .Raise(this, new RefreshAnchorBasedCollectionEventArgs { DataAdaptorType = newAdaptorType });

            if (!string.IsNullOrEmpty(oldAdaptorType))
                RefreshAnchorBasedCollection
                    .Raise(this, new RefreshAnchorBasedCollectionEventArgs { DataAdaptorType = oldAdaptorType });
        }

        internal void UpdateFormatRules(string customDateFormatString)
        {
            if (CurrentDocument is null) return;
            
            // The CultureInfo constructor throws when FormatCulture is not a recognised culture
            // name.
            var defaultCulture = new CultureInfo(CurrentDocument.FormatCulture);
            var rules = XbrlTransformationRule.GetXbrlTransformationRules(defaultCulture, customDateFormatString);

            foreach (ITagAnchor inlineAnchor in CurrentDocument.TagAnchors.Items)
            {
                if (inlineAnchor.Data.DisplayFormat != null)
                {
                    // Rules are matched by name. An anchor whose rule has no same-named match in
                    // the rebuilt set keeps its existing rule object.
                    var matchingRule = rules.Where(rule => rule.Name == inlineAnchor.Data.DisplayFormat.TransformationRule.Name).FirstOrDefault();
                    if (matchingRule != null)
                    {
                        inlineAnchor.Data.DisplayFormat.TransformationRule = matchingRule;
                    }
                }
            }
        }

        internal void UpdateVisualAnchorReadOnlyMode()
        {
            // DPM documents are skipped here by document type, while the overload below also
            // checks the view model's DPM mode.
            if( CurrentDocument.IsDPMDocument ) return;
            IReadOnlyCollection<string> refreshableAnchorIds = CurrentDocument.TagAnchors.GetAllAnchorIds();
            UpdateVisualAnchorReadOnlyMode(refreshableAnchorIds);
        }

        internal void UpdateVisualAnchorReadOnlyMode(IReadOnlyCollection<string> refreshableAnchorIds)
        {
            if( IsDPMMode ) return;

            // Only anchors whose ids are in the given collection are visited, and each one has its
            // read-only state set.
            foreach( ITagAnchor anchor in CurrentDocument.TagAnchors.GetAnchors(refreshableAnchorIds) )
            {
                SetAnchorIsReadOnly(anchor);
            }
        }

        internal void UpdateOnBreakingTemplateLink(bool fromtemplate)
        {
            // Collects the AnchorRef of every range start in the current segment and refreshes
            // them all.
            List<string> anchorRefs = CurrentDocument.CurrentSegment.Content.EnumerateAllChildrenOfType<DataTagAnnotationRangeStart>().Select(startTag => startTag.AnchorRef ).ToList();
            RefreshTagVisualStylesInternal(anchorRefs);
        }
    }
}
