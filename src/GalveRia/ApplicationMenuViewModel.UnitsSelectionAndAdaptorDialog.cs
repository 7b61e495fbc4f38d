/*
 * Supports the main menu view model with editor selection fixes, XBRL unit lists, data adaptor
 * switching for a tag anchor, read-only rules for anchors, and syncing of table cells with
 * taxonomy table definitions. Units are built in two stages: measures and currency-per-share pairs
 * are loaded into _applicationUnits, RefreshUnits merges the divide units into the current
 * document and mirrors them into Units, and UpdateSelectedUnit narrows Units into _filteredUnits
 * for the selected tags. Switching adaptors looks up the contextual anchor, then on the dispatcher
 * either shows a configuration dialog or asks for confirmation. After a change, the anchor's data
 * object is replaced, its read-only flag is recomputed, anchors and table cells are saved, and
 * inline tags and visual styles are refreshed for that anchor. Most helpers read the shared
 * CurrentDocument and Editor and return early when these are null.
 */
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using Prism.Interactivity.InteractionRequest;
using Common;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Events;
using Data.Interfaces;
using GalveRia.DataAdaptorConfiguration;
using DocumentSegments.Contracts.Events;
using FixedFormatTables.Contracts;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using GalveRia.TaggingInfrastructure;
using Telerik.Windows.Documents;

namespace GalveRia
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Text;
    using System.Windows;
    using System.Windows.Threading;
    using Properties;

    /// <summary>
    /// A viewmodel for the ApplicationMenuView.
    /// </summary>
    public partial class ApplicationMenuViewModel : ViewModel, IDataErrorInfo
        , IBulkUpdateManager
        , IReportingSettingsService
        , ITaxonomyTaggingModeService
        , IHandles<CurrentDocumentSegmentChangedEvent>
        , IHandles<SegmentCreatedAndAddedToHierarchyEvent>
        , IHandles<AnchorsCollectionChangedEvent>
        , IHandles<TagsCollectionChangedEvent>
        , IHandles<BackstageStatusChangeRequestedEvent>
        , IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>
        , IHandles<CurrentDocumentChangedEvent>
        , IHandles<ChangeSelectionRequestedEvent>
        , IHandles<UpdateTagsRequestedEvent>
        , IHandles<MigrateInitializedTablesRequestedEvent>
        , IHandles<DocumentTablesInitializedEvent>
        , IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>
        , IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>
        , IHandles<DocumentLockChangedEvent>
        , IHandles<ActiveTaxonomyChangedEvent>
        , IDocumentEditorStateAware
    {
        #region Properties

        /// <summary>
        /// Prism interaction request that a view can bind to in order to show a dialog; the private
        /// setter means only this class assigns it.
        /// </summary>
        public InteractionRequest<Confirmation> ShowManageFilingIndicatorsDialogRequest { get; private set; }

        #endregion Properties

        /// <summary>
        /// Checks sources in a fixed order: no document gives NotSet, then a selected tag that has
        /// Data reports its own DataType, then a selected data object is resolved by the validation
        /// service from the object's Type and the tag's taxonomy id, and otherwise NotSet.
        /// </summary>
        private Data.Enums.DataType GetContextualSelectedDataObjectDataType()
        {
            if (CurrentDocument == null)
            {
                return Data.Enums.DataType.NotSet;
            }

            if (ContextualSelectedTag?.Data != null)
            {
                return ContextualSelectedTag.DataType;
            }

            if (ContextualSelectedTagDataObject != null)
            {
                // ContextualSelectedTag may be null here, in which case the lookup gets a null
                // taxonomy id.
                return _validationService.GetTagDataType(ContextualSelectedTagDataObject.Type, ContextualSelectedTag?.TaxonomyId);
            }

            return Data.Enums.DataType.NotSet;
        }

        /// <summary>
        /// The document's refresh-links success flag is only written when value changes were
        /// applied. When errors exist, focus always moves to the errors footer, but the warning box
        /// only appears for applied changes in a DPM document.
        /// </summary>
        private void ReportRefreshLinksErrors(bool isApplyValueChangesSelected, bool areErrorsFound)
        {
            if (isApplyValueChangesSelected)
            {
                CurrentDocument.IsRefreshLinksSuccessful = !areErrorsFound;
            }

            // With no errors, nothing is shown and focus stays where it is.
            if (!areErrorsFound)
            {
                return;
            }

            if (isApplyValueChangesSelected && CurrentDocument.IsDPMDocument)
            {
                _messageService.ShowWarning(Resources.ErrorsDetectedWhenRefreshLinksErrorMessage);
            }

            SetFocusCommand.Execute(SetFocusTo.DocumentErrorsFooter);
        }

        /// <summary>
        /// Counterpart of StartTagAnchorsTrackingIfNecessary; turns off change tracking on every
        /// tag anchor of the current document, and does nothing when no document is open.
        /// </summary>
        private void StopTagAnchorsTrackingIfNecessary()
        {
            if (CurrentDocument == null)
            {
                return;
            }

            foreach (var tagAnchor in CurrentDocument.TagAnchors.Items)
            {
                tagAnchor.StopChangeTracking();
            }
        }

        /// <summary>
        /// Turns change tracking back on for every tag anchor of the current document; a no-op
        /// without a document.
        /// </summary>
        private void StartTagAnchorsTrackingIfNecessary()
        {
            if (CurrentDocument == null)
            {
                return;
            }

            foreach (var tagAnchor in CurrentDocument.TagAnchors.Items)
            {
                tagAnchor.StartChangeTracking();
            }
        }

        /// <summary>
        /// Needs _tdevm and its SelectedTable to be set. Intersect yields the distinct ids of the
        /// selected table's anchors that also appear in the input, in the table's order. For
        /// example, table anchors {a, b, c} and input {c, x, a} give {a, c}.
        /// </summary>
        private IEnumerable<string> GetSelectedTableAnchorIds(IEnumerable<string> anyTableAnchorIds)
        {
            var selectedTableId = _tdevm.SelectedTable.Reference.ReferenceId;
            var selectedTableAnchorIds = CurrentDocument.TagAnchors
                .GetAnchorsByTableId(selectedTableId).Select(anchor => anchor.Id);
            return selectedTableAnchorIds.Intersect(anyTableAnchorIds);
        }

        #region Units

        /// <summary>
        /// Fills _applicationUnits with one simple unit per measure read from Measures.xml in the
        /// configuration folder. It then indexes every currency by numerator value and adds a
        /// currency-over-shares unit for each currency in the active list.
        /// </summary>
        private void BeginLoadUnits()
        {
            Logger.Debug("Entering BeginLoadUnits()");

            foreach (var measure in _container.Resolve<IXmlSerializationService>().LoadMeasures(Path.Combine(ConfigurationBaseFolder, "Measures.xml")))
            {
                _applicationUnits.Add(new XbrlUnit(measure));
            }

            // The shares unit must be loaded from Measures.xml first, because the currency pairs
            // use its numerator as their denominator.
            var sharesUnit = FindSharesUnit();

            foreach (var currency in Currencies)
            {
                // Keyed by the numerator value so a currency can later be found from a unit's
                // numerator string.
                _currencyByNumeratorValue.Add(currency.Numerator.Value, currency);
                if (currency.Numerator.InActiveList)
                {
                    TryAddComplexUnit(_applicationUnits, currency.Numerator, sharesUnit.Numerator);
                }
            }

            Logger.Debug("Exiting BeginLoadUnits()");
        }

        private XbrlUnit FindSharesUnit()
        {
            return FindSimpleUnit(_applicationUnits, "shares");
        }

        /// <summary>
        /// Single throws InvalidOperationException when there is no match or more than one
        /// non-divide unit with this numerator, so the measures file must define exactly one.
        /// </summary>
        private XbrlUnit FindSimpleUnit(IEnumerable<XbrlUnit> units, string numeratorValue)
        {
            return units.Single(u => u.Numerator.Value == numeratorValue && !u.IsDivide);
        }

        /// <summary>
        /// Builds a numerator/denominator unit and adds it only when the collection does not
        /// already report an equal unit, so repeated currencies do not add the same pair twice.
        /// </summary>
        private void TryAddComplexUnit(ICollection<XbrlUnit> units, TaxonomyData.XbrlMeasure numerator, TaxonomyData.XbrlMeasure denominator)
        {
            var complexUnit = new XbrlUnit(numerator, denominator);
            if (units.Contains(complexUnit))
            {
                return;
            }

            units.Add(complexUnit);
        }

        /// <summary>
        /// Shaped as the AsyncCallback of an asynchronous delegate call: it recovers the
        /// AsyncVoidMethodCaller from the AsyncResult and calls EndInvoke. EndInvoke completes the
        /// call and rethrows on this thread any exception the invoked method raised.
        /// </summary>
        private void EndLoadUnits(IAsyncResult result)
        {
            Logger.Debug("Entering EndLoadUnits");

            AsyncResult ar = (AsyncResult)result;
            AsyncVoidMethodCaller caller = (AsyncVoidMethodCaller)ar.AsyncDelegate;
            caller.EndInvoke(result);

            Logger.Debug("Exiting EndLoadUnits");
        }

        #endregion Units

        /// <summary>
        /// Adjusts the editor selection before it is used. A selection that starts on a data tag
        /// range start or ends on a range end is widened over adjoining tag edges. Otherwise, if
        /// the start lies inside a read-only annotation, that whole annotation is selected. Nothing
        /// happens without an editor or with an empty selection.
        /// </summary>
        private void EnsureValidSelection()
        {
            if (Editor == null)
            {
                return;
            }

            if (Editor.ActiveDocumentEditor.Document.Selection.Ranges.Count > 0)
            {
                var documentRangeStart = Editor.ActiveDocumentEditor.Document.Selection.Ranges.First.StartPosition;
                var documentRangeEnd = Editor.ActiveDocumentEditor.Document.Selection.Ranges.Last.EndPosition;
                if (documentRangeStart.GetCurrentInline() is DataTagAnnotationRangeStart || documentRangeEnd.GetCurrentInline() is DataTagAnnotationRangeEnd)
                {
                    EnsureOutermostAdjoinedTagEdgesAreSelected(documentRangeStart, documentRangeEnd);
                }
                else
                {
                    EnsureReadOnlyAnnotationIsFullySelected(documentRangeStart);
                }
            }
        }

        /// <summary>
        /// Moves the passed positions in place rather than returning new ones.
        /// </summary>
        private void EnsureOutermostAdjoinedTagEdgesAreSelected(DocumentPosition selectionStart, DocumentPosition selectionEnd)
        {
            // walk start backwards
            var checkDocument = new DocumentPosition(selectionStart);
            // The copy runs one step ahead of selectionStart, so the start only moves back while
            // the inline before it is another range start. The loop ends when MoveToPrevious fails
            // at the document start.
            checkDocument.MoveToPrevious();
            while (checkDocument.GetCurrentInline() is DataTagAnnotationRangeStart && checkDocument.MoveToPrevious())
            {
                selectionStart.MoveToPrevious();
            }

            // walk end forwards
            do { } while (selectionEnd.GetCurrentInline() is DataTagAnnotationRangeEnd && selectionEnd.MoveToNext());
        }

        private void EnsureReadOnlyAnnotationIsFullySelected(DocumentPosition selectionStart)
        {
            // The "!= true" test treats both a missing annotation and a writable one as nothing to
            // do.
            var annotation = TaggingHelper.GetContainingAnnotation(Editor.ActiveDocumentEditor.Document, false, selectionStart);
            if (annotation?.IsReadOnly != true)
            {
                return;
            }

            var anchorStart = annotation.Start();
            // The selection is only reset when it does not already begin at the annotation start;
            // the new selection then spans the annotation from its start to its end.
            if (anchorStart != selectionStart)
            {
                SetSelection(anchorStart, annotation.End());
            }
        }

        /// <summary>
        /// Clear, add start and add end are wrapped in BeginUpdate/EndUpdate so they apply as one
        /// selection change. Clear runs first so earlier ranges are dropped rather than extended.
        /// </summary>
        private void SetSelection(DocumentPosition start, DocumentPosition end)
        {
            Editor.ActiveDocumentEditor.Document.Selection.BeginUpdate();
            Editor.ActiveDocumentEditor.Document.Selection.Clear();
            Editor.ActiveDocumentEditor.Document.Selection.AddSelectionStart(start);
            Editor.ActiveDocumentEditor.Document.Selection.AddSelectionEnd(end);
            Editor.ActiveDocumentEditor.Document.Selection.EndUpdate();
        }

        #region BeginOpenningDialog

        /// <summary>
        /// Changes the adaptor of the contextual tag anchor from oldAdaptorType to newAdaptorType.
        /// The anchor is looked up now, while the work runs on the dispatcher at Send priority. An
        /// adaptor with individual configuration gets the configuration dialog. Any other adaptor
        /// converts the data object directly, first asking the user unless the old adaptor also
        /// lacked individual configuration. Nothing happens while the window is closing or when no
        /// anchor is selected.
        /// </summary>
        private void BeginOpenningDialog(string newAdaptorType, string oldAdaptorType)
        {
            Logger.Info("Show 'Single Edit' Dialog");

            // An empty id stands for "no contextual anchor" and makes the whole method a no-op.
            var anchorId = ContextualSelectedTagAnchor != null ? ContextualSelectedTagAnchor.Id : string.Empty;

            if (!IsInWindowClosingProcess && !string.IsNullOrEmpty(anchorId))
            {
                var anchor = CurrentDocument.TagAnchors.TryFind(anchorId);

                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        DataAdaptorInfo oldAdaptor = null;
                        // oldAdaptor stays null when there was no previous adaptor type. Later it
                        // decides whether IsNew is set, whether the scale is updated and whether
                        // confirmation is asked.
                        if (!string.IsNullOrEmpty(oldAdaptorType))
                        {
                            oldAdaptor = _dataService.GetAdaptorDetails(oldAdaptorType);
                        }

                        var newAdaptor = _dataService.GetAdaptorDetails(newAdaptorType);

                        if (newAdaptor.SupportsIndividualConfiguration)
                        {
                            var dialog = _container.Resolve<DataAdaptorConfigurationDialog>();

                            dialog.Owner = Application.Current.MainWindow;
                            dialog.Initialise();
                            dialog.ConfigurationViewModel = _dataService.GetAdaptor(newAdaptor.TypeName).GetSingleConfigurationViewModel();
                            dialog.ConfigurationViewModel.Document = CurrentDocument;

                            // dataObject is null whenever anchor is null, so the block below can
                            // dereference anchor freely.
                            var dataObject = anchor?.Data;
                            if (dataObject != null)
                            {
                                // The existing data object is converted to the new adaptor only
                                // when its adaptor type differs; otherwise the same object is
                                // edited.
                                if (dataObject.AdaptorType != newAdaptor.TypeName)
                                {
                                    dataObject = _dataService.GetDataObject(newAdaptorType, dataObject);
                                }

                                // IsNew is set whenever an old adaptor exists.
                                if (newAdaptor != null && oldAdaptor != null)
                                {
                                    dialog.ConfigurationViewModel.IsNew = true;
                                }

                                // Tagged anchors take taxonomy id, element name and data type from
                                // their first tag. Untagged anchors only get a data type, derived
                                // from the data object's Type with an empty taxonomy id.
                                if (anchor.Tags.Any())
                                {
                                    EnsureTablesDocumentEditorViewModelNotNull();

                                    var tag = CurrentDocument.XbrlTags.Find(anchor.Tags.First());
                                    dialog.ConfigurationViewModel.TaxonomyId = tag.TaxonomyId;
                                    dialog.ConfigurationViewModel.ElementName = tag.ElementName;
                                    dialog.ConfigurationViewModel.DataType = tag.DataType;
                                    dialog.ConfigurationViewModel.AnchorName = GetTagAnchorName(CurrentDocument, anchor);
                                }
                                else
                                {
                                    dialog.ConfigurationViewModel.AnchorName = GetTagAnchorName(CurrentDocument, anchor);
                                    var tagDataType = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                                    dialog.ConfigurationViewModel.DataType = tagDataType;
                                }

                                dialog.ConfigurationViewModel.AnchorId = anchor.Id;
                                dialog.ConfigurationViewModel.DataObject = dataObject;

                                // The adaptor drop-down is closed before the modal dialog opens.
                                CloseTheDataAdaptorsDropDown.Raise(this, EventArgs.Empty);

                                // When the configuration view model refuses single editing, the
                                // user gets its own warning text instead of a dialog.
                                if (dialog.ConfigurationViewModel.CanShowDialog())
                                {
                                    // Cursor position and editor layout are saved and suspended
                                    // around the modal dialog. They are restored after it closes,
                                    // whether it returned OK, Cancel or no result.
                                    SaveCursorPosition();
                                    SuspendEditorLayout();
                                    var result = dialog.ShowDialog();

                                    if (result.HasValue && anchor != null)
                                    {
                                        // OK commits the edit: tracking is started, the document
                                        // is marked dirty, the scale is updated only when
                                        // switching from another adaptor, and anchor and table
                                        // cells are saved. Cancel only refreshes the contextual
                                        // property, inline tags, styles and collections so the
                                        // view shows the unchanged data.
                                        if (result.Value)
                                        {
                                            StartCurrentAnchorChangeTracking(anchor);

                                            CurrentDocument.IsDirty = true;

                                            if (oldAdaptor != null)
                                            {
                                                _dataObjectScaleService.UpdateDataObjectScaleByAdaptorType(dataObject,
                                                                                                           anchor);
                                            }

                                            // Assigning Data must precede SetAnchorIsReadOnly,
                                            // which reads anchor.Data to compute the flag.
                                            anchor.Data = dataObject;
                                            SetAnchorIsReadOnly(anchor);
                                            CurrentDocument.TagAnchors.Update(anchor);
                                            CurrentDocument.TagAnchors.SaveChanges();
                                            CurrentDocument.TableCells.SaveChanges();
                                            OnPropertyChanged("ContextualSelectedTagDataObject");
                                            UpdateInlineTags(new List<string> { anchor.Id });
                                            RefreshTagVisualStylesInternal(new List<string> { anchor.Id });
                                            RaiseRefreshAnchorBasedCollections(newAdaptorType, oldAdaptorType);
                                        }
                                        else
                                        {
                                            OnPropertyChanged("ContextualSelectedTagDataObject");
                                            UpdateInlineTags(new List<string> { anchor.Id });
                                            RefreshTagVisualStylesInternal(new List<string> { anchor.Id });
                                            RaiseRefreshAnchorBasedCollections(newAdaptorType, oldAdaptorType);
                                        }
                                    }

                                    ResumeEditorLayout(false);
                                    RestoreCursorPosition();
                                }
                                else
                                {
                                    _messageService.ShowWarning(dialog.ConfigurationViewModel.GetNoSingleEditAvailableMessage());
                                }
                            }
                        }
                        else
                        {
                            // Switching away from an adaptor that also lacks individual
                            // configuration needs no confirmation. In every other case, including
                            // no previous adaptor, the overwrite warning must be answered with OK.
                            var shouldSwitchAdaptor = oldAdaptor != null && !oldAdaptor.SupportsIndividualConfiguration;
                            if (!shouldSwitchAdaptor)
                            {
                                var message = new StringBuilder();
                                message.AppendLine(Resources.ApplicationMenuViewModelSetDataAdaptorDetailsMessage1);
                                message.AppendLine();
                                message.AppendLine(Resources.ApplicationMenuViewModelSetDataAdaptorDetailsMessage2);
                                message.AppendLine();
                                message.Append(Resources.ApplicationMenuViewModelSetDataAdaptorDetailsMessage3);
                                if (_messageService.ShowWarningQuestion(message.ToString(), Resources.ApplicationMenuViewModelOverwriteDataAdaptorSettingsDialogCaption, false) == MessageBoxResult.OK)
                                {
                                    shouldSwitchAdaptor = true;
                                }
                            }

                            if (shouldSwitchAdaptor && anchor != null)
                            {
                                // Unlike the dialog path, the scale is updated here whenever the
                                // switch happens, even with no old adaptor.
                                var newDataObject = _dataService.GetDataObject(newAdaptorType, anchor.Data);
                                _dataObjectScaleService.UpdateDataObjectScaleByAdaptorType(newDataObject, anchor);
                                CurrentDocument.IsDirty = true;
                                anchor.Data = newDataObject;
                                SetAnchorIsReadOnly(anchor);
                                CurrentDocument.TagAnchors.Update(anchor);
                                CurrentDocument.TagAnchors.SaveChanges();
                                CurrentDocument.TableCells.SaveChanges();
                                OnPropertyChanged("ContextualSelectedTagDataObject");
                                var tagsList = new List<string> { anchor.Id };
                                UpdateInlineTags(tagsList);
                                RefreshTagVisualStylesInternal(tagsList);
                                RaiseRefreshAnchorBasedCollections(newAdaptorType, oldAdaptorType);
                            }
                        }

                        // Runs at the end of every dispatched path, including when the dialog was
                        // refused, cancelled or the switch declined.
                        NewEditor.Refresh();
                    }
                ), DispatcherPriority.Send);
            }
        }
        #endregion

        /// <summary>
        /// Non-DPM documents use the anchor's Name, falling back through OrValue to the naming
        /// service's suggestion. DPM documents use the Position of the table cell that references
        /// the anchor, so such a cell must exist.
        /// </summary>
        private string GetTagAnchorName(IRatDocument document, ITagAnchor tagAnchor)
        {
            if (!document.IsDPMDocument)
            {
                return tagAnchor.Name.OrValue(_tagAnchorNamingService.GetTagAnchorSuggestedName(tagAnchor, document));
            }

            return document.TableCells.GetCellByAnchorRef(tagAnchor.Id).Position;
        }

        private static void StartCurrentAnchorChangeTracking(ITagAnchor anchor)
        {
            anchor.StartChangeTracking();
        }

        /// <summary>
        /// The data type comes from the anchor's first tag when it has one. Otherwise the
        /// validation service derives it from the data object's Type and the current taxonomy.
        /// </summary>
        private void SetAnchorIsReadOnly(ITagAnchor anchor)
        {
            var tagId = anchor.Tags.FirstOrDefault();
            var tagDataType = !string.IsNullOrWhiteSpace(tagId) ?
                 CurrentDocument.XbrlTags.TryFind(tagId).DataType :
                 _validationService.GetTagDataType(anchor.Data.Type, _taxonomyViewModel.CurrentTaxonomy);

            anchor.IsReadOnly = IsTagReadOnly(tagDataType, anchor);
        }

        /// <summary>
        /// Only anchors using the manual data adaptor in an unlocked document can be editable, and
        /// for those the validation service decides. Every other adaptor, and any anchor in a
        /// locked document, is read-only.
        /// </summary>
        private bool IsTagReadOnly(Data.Enums.DataType dataType, ITagAnchor tagAnchor)
        {
            if (tagAnchor.Data.AdaptorType == Services.ManualDataAdaptor.ManualDataAdaptorTypeFullName &&
               !CurrentDocument.IsLocked)
            {
                // TryGetFirstTag can return null for an untagged anchor, so the taxonomy id passed
                // on may be null.
                return _validationService.IsTagReadOnly(dataType, tagAnchor.Data.Type, TryGetFirstTag(tagAnchor)?.TaxonomyId);
            }
            return true;
        }

        /// <summary>
        /// Returns the first tag the document resolves from the anchor's tag ids, or null when none
        /// resolve.
        /// </summary>
        private IXbrlTag TryGetFirstTag(ITagAnchor tagAnchor)
        {
            return CurrentDocument.XbrlTags.GetTags(tagAnchor.Tags).FirstOrDefault();
        }

        /// <summary>
        /// Async callback for a DialogOpenner delegate: EndInvoke completes that call, and only
        /// then is the UI busy indicator closed.
        /// </summary>
        private void EndOpenDialog(IAsyncResult r)
        {
            AsyncResult result = (AsyncResult)r;
            DialogOpenner dialogOpenner = (DialogOpenner)result.AsyncDelegate;
            dialogOpenner.EndInvoke(result);

            // close the busy indicator
            EndUILevelBusyIndicator();
        }

        /// <summary>
        /// Resolves the tables editor view model from the container on first need and reuses it
        /// afterwards.
        /// </summary>
        private void EnsureTablesDocumentEditorViewModelNotNull()
        {
            if (_tdevm == null)
            {
                _tdevm = _container.Resolve<TablesDocumentEditorViewModel>();
            }
        }

        /// <summary>
        /// Units is emptied first, so it stays empty without a document. The document's own Units
        /// gain the results of the Clone extension for each application divide unit they lack;
        /// simple units are never added. For example, application {EUR, shares, EUR/shares} and
        /// document {EUR} leave the document and Units as {EUR, EUR/shares}.
        /// </summary>
        private void RefreshUnits()
        {
            Units.Clear();
            if (CurrentDocument == null)
            {
                return;
            }

            CurrentDocument.Units.AddRange(_applicationUnits
                .Except(CurrentDocument.Units)
                .Where(u => u.IsDivide)
                .Clone());
            foreach (var unit in CurrentDocument.Units)
            {
                Units.Add(unit);
            }
        }

        /// <summary>
        /// This method searches through all the open table sheets and populates any non-previously populated cell data objects for each sheet
        /// by comparing its definition to the definition of the equivilent sheet in the taxonomy.
        /// </summary>
        private void RepopulateTableDataCellsCellData()
        {
            // Timing for the whole pass is recorded by PerformanceHelper and stopped after the
            // final save.
            var message = PerformanceHelper.Start(nameof(RepopulateTableDataCellsCellData) + "() - called");

            // Only the first taxonomy reference of the document is used; First throws if the
            // document has none.
            var taxonomy = _taxonomyService.GetTaxonomy(CurrentDocument.TaxonomyReferences.GetAllTaxonomies().First().UniqueId);

            // Go through every sheet in the document, find the match in the taxonomy and fill in the blanks.
            foreach (var tableReference in CurrentDocument.TableReferences.GetAllTableReferences())
            {
                // First throws if any document table has no definition with the same DefinitionId
                // in that taxonomy.
                var taxonomyTableDefinition = taxonomy.TableDefinitions.First(t => t.DefinitionId == tableReference.DefinitionId);

                // MultiDimensional sheets don't contain a ShortName
                if (string.IsNullOrEmpty(tableReference.ShortName) && tableReference.IsMultiDimensional)
                {
                    // Drops the taxonomy table name and one separator character, then the first
                    // and last characters of what remains. For example, Name "T01 (abc)" with
                    // TableName "T01" gives "(abc)" and then "abc".
                    var shortName = tableReference.Name.Substring((taxonomyTableDefinition.TableName.Length + 1));
                    tableReference.ShortName = shortName.Substring(1, shortName.Length - 2);
                }

                // Builds a grid indexed by the taxonomy's X/Y data cell coordinates. When the
                // definition has no data cells, the grid stays null and maxX/maxY stay -1.
                ITableCellData[,] cells = null;
                int maxX = -1;
                int maxY = -1;

                if (taxonomyTableDefinition.DataCells.Any())
                {
                    maxX = taxonomyTableDefinition.DataCells.Max(cell => cell.X);
                    maxY = taxonomyTableDefinition.DataCells.Max(cell => cell.Y);

                    cells = new ITableCellData[maxX + 1, maxY + 1];
                    foreach (var dataCell in taxonomyTableDefinition.DataCells)
                    {
                        cells[dataCell.X, dataCell.Y] = dataCell;
                    }
                }

                foreach (var cellItem in CurrentDocument.TableCells.GetCellsByTableId(tableReference.ReferenceId))
                {
                    // Displayable coordinates are 1-based and offset from the taxonomy grid. For
                    // example, DisplayableX 3 with ColumnOffset 2 gives x = 3 + 2 - 1 = 4.
                    var x = cellItem.DisplayableX + taxonomyTableDefinition.ColumnOffset - 1;
                    var y = cellItem.DisplayableY + taxonomyTableDefinition.RowOffset - 1;

                    // Positions beyond the grid's largest X or Y get no taxonomy cell.
                    var cellData = x <= maxX && y <= maxY ? cells[x, y] : null;

                    // Three cases. An empty cell with a taxonomy match is filled and not marked
                    // for saving. Otherwise a typed-dimensional table keeps its data and is marked
                    // for saving. In any other table, the cell data is replaced by the taxonomy
                    // cell, possibly null, and not saved.
                    if (cellData != null && cellItem.CellData == null)
                    {
                        cellItem.CellData = cellData;
                        cellItem.SaveCellData = false;
                    }
                    else if (taxonomyTableDefinition.IsTypedDimensional)
                    {
                        cellItem.SaveCellData = true;
                    }
                    else
                    {
                        cellItem.CellData = cellData;
                        cellItem.SaveCellData = false;
                    }

                    CurrentDocument.TableCells.Update(cellItem);
                }
            }

            // Changes are persisted once after every table's cells have been updated.
            CurrentDocument.TableCells.SaveChanges();

            PerformanceHelper.Stop(message, "");
        }

        private void UpdateTaxonomySchemaReferences()
        {
            _taxonomyService.UpdateTaxonomySchemaReferencesInDocument(CurrentDocument);
        }

        /// <summary>
        /// For DPM documents only, copies the typed-row and typed-sheet flags from each matching
        /// taxonomy table definition onto the table reference. Tables without a matching definition
        /// keep their current flags.
        /// </summary>
        private void RefreshTableReferences()
        {
            // set the IsTypedDimensionDriven flag which only works once a document is opened
            if (CurrentDocument != null && CurrentDocument.IsDPMDocument)
            {
                var taxonomy = _taxonomyService.GetTaxonomy(CurrentDocument.TaxonomyReferences.GetAllTaxonomies().First().UniqueId);

                foreach (var tableRef in CurrentDocument.TableReferences.GetAllTableReferences())
                {
                    // compare the document with the taxonomy.
                    var taxonomyTableDefinition = taxonomy.TableDefinitions.FirstOrDefault(tableDefinition =>
                        tableDefinition.DefinitionId == tableRef.DefinitionId);

                    if (taxonomyTableDefinition != null)
                    {
                        tableRef.IsTypedDimensionDriven = taxonomyTableDefinition.IsTypedRows;
                        tableRef.IsTypedSheet = taxonomyTableDefinition.IsTypedSheet;
                    }
                }
            }
        }

        private void UpdateSelectedUnit()
        {
            // Reduces the selected tags to distinct (numeric type, unit reference) pairs;
            // anonymous types compare by value, so Distinct merges equal pairs.
            var dataTypeAdaptorGroups = GetSelectedTagData()
                .Select(t => new { DataType = _validationService.GetNumericType(t.XbrlTypeName, t.TaxonomyId), t.UnitReference })
                .Distinct()
                .ToList();

            // All is true for an empty selection. That case then has zero groups, so it falls into
            // the inner else and ends with empty filtered units and no unit.
            if (dataTypeAdaptorGroups.All(x => x.DataType != NumericTypeEnum.NotSet))
            {
                if (dataTypeAdaptorGroups.Count() == 1)
                {
                    var dataTypeGroup = dataTypeAdaptorGroups.Single();
                    var dataType = dataTypeGroup.DataType;
                    var unit = dataTypeGroup.UnitReference;

                    // With one group, the filtered units are those valid for its numeric type. The
                    // group's unit is kept if present, else the first filtered unit is chosen, and
                    // First throws if none match the type.
                    _filteredUnits = TagUnitService.GetUnitsForType(dataType, Units).ToList();

                    OnPropertyChanged("FilteredUnits");
                    OnPropertyChanged("ContextualUnitEnabled");

                    ContextualSelectedTagUnit = _filteredUnits.Contains(unit) ?
                        unit : _filteredUnits.First();
                }
                else
                {
                    // Several groups sharing one numeric type still get that type's units to
                    // choose from, but no unit is preselected. Mixed types leave the list empty.
                    _filteredUnits.Clear();

                    if (dataTypeAdaptorGroups.Select(x => x.DataType).Distinct().Count() == 1)
                    {
                        var dataType = dataTypeAdaptorGroups.First().DataType;

                        _filteredUnits = TagUnitService.GetUnitsForType(dataType, Units).ToList();
                    }

                    OnPropertyChanged("FilteredUnits");
                    OnPropertyChanged("ContextualUnitEnabled");
                    ContextualSelectedTagUnit = null;
                }
            }
            else
            {
                // Any non-numeric tag in the selection clears the unit choices entirely.
                _filteredUnits.Clear();

                OnPropertyChanged("FilteredUnits");
                OnPropertyChanged("ContextualUnitEnabled");
                ContextualSelectedTagUnit = null;
            }
        }

    }
}
