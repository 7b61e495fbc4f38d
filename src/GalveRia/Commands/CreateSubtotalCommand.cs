/*
 * Turns numeric tags in a table selection into subtotals. It first checks that every selection
 * ends inside a table cell. It then collects the numeric tag anchors of the selected cells into a
 * row/column matrix and works out which rows and columns can be subtotalled. A dialog asks whether
 * to total across rows or down columns, and whether the first or last object is the total. For
 * each processable row or column, that total anchor's data is replaced by a calculation that sums
 * the other anchors, and each outcome is reported. The matrix and index lists are rebuilt at the
 * start of every run and filled by the checks, so they must run before the dialog reads them.
 */
using GalveRia.Commands.Contracts;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using log4net;
using Unity;
using Unity.Injection;
using Common;
using Common.Commands;
using Common.DevExpressExtensions;
using GalveRia.CreateSubtotalsDialog;
using Data;
using Data.Enums;
using Data.Interfaces;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using Services.CalculationAdaptor;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.MessagePanel;
using Services.Contracts.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace GalveRia.Commands
{
    /// <summary>
    /// Async command whose execute and can-execute delegates are bound in the constructor; the
    /// matrix and index fields hold the state of the current run only.
    /// </summary>
    internal sealed class CreateSubtotalCommand : AsyncRelayCommand, ICreateSubtotalCommand
    {
        #region Variables

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
        private readonly IValidationService _validationService;
        private readonly IMessageService _messageService;
        private readonly IDataService _dataService;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITopologicalSortService _topologicalSortService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        /// <summary>
        /// Resolved on the first execution and reused afterwards; ShowAddSubtotalMessage depends on
        /// it being set before any calculation is created.
        /// </summary>
        private IMessagePanel _messagesPanel;
        /// <summary>
        /// One entry per table cell that holds numeric anchors, with the anchor ids in the order
        /// found; this order later decides which anchor is first or last in a row or column.
        /// </summary>
        private List<CellInfoMatrix> _matrix;
        /// <summary>
        /// Filled with every distinct row of the matrix, but only when the numeric objects span
        /// more than one column overall; a row with a single numeric cell can still appear here and
        /// then fails in CreateCalculationAdaptor.
        /// </summary>
        private List<int> _processableRowIndices;
        /// <summary>
        /// Filled with every distinct column of the matrix, but only when the numeric objects span
        /// more than one row overall.
        /// </summary>
        private List<int> _processableColumnIndices;
        #endregion

        #region Constructor

        public CreateSubtotalCommand(IUnityContainer container, ApplicationMenuViewModel avm, IMessageService messageService,
            IValidationService validationService, IDataService dataService, ICustomValidationRuleFactory customValidationRuleFactory,
            ICurrentDocumentService currentDocumentService, ITopologicalSortService topologicalSortService, IRaSegmentHierarchyService segmentHierarchyService)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(avm, "avm").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(customValidationRuleFactory, "customValidationRuleFactory").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(topologicalSortService, "topologicalSortService").IsNotNull();
            Ensure.That(segmentHierarchyService, "segmentHierarchyService").IsNotNull();

            _container = container;
            _avm = avm;
            _dataService = dataService;
            _validationService = validationService;
            _messageService = messageService;
            _customValidationRuleFactory = customValidationRuleFactory;
            _currentDocumentService = currentDocumentService;
            _topologicalSortService = topologicalSortService;
            _segmentHierarchyService = segmentHierarchyService;
            InitializeDelegates(DoCreateSubtotal, CanCreateSubtotal);
        }

        #endregion

        #region Private members

        private void DoCreateSubtotal()
        {
            // The catch also ends the busy indicator, because CreateSubtotalsDialog starts it and
            // an exception partway through its loop would otherwise leave it running.
            try
            {
                Log.Info("Creating Subtotals");
                if (_messagesPanel == null)
                    _messagesPanel = _container.Resolve<IMessagePanel>();

                // Reset on each run so that cells from an earlier selection do not carry over.
                _matrix = new List<CellInfoMatrix>();
                _processableRowIndices = new List<int>();
                _processableColumnIndices = new List<int>();

                // The table check runs first because the numeric scan reads the row of the table
                // cell at each selection's start.
                if (!IsSelectionInTable())
                {
                    _messageService.ShowInformation(Resources.CreateSubtotalCommandSelectionNotValidMessage);
                    return;
                }

                if (!DoesSelectedRowsOrColumnsHaveAtLeastTwoNumericDataObjects())
                {
                    _messageService.ShowInformation(Resources.CreateSubtotalCommandSelectionDoesnotContainTwoNumericDataObjectsMessage);
                    return;
                }

                ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("An exception occurred during creating subtotals- {0}", ex);
                _messageService.ShowWarning(Resources.CreateSubtotalUnableToCreateSubtotalMessage);
                _avm.EndUILevelBusyIndicator();
            }
        }

        /// <summary>
        /// Disabled while the main window is closing or when no document is open.
        /// </summary>
        private bool CanCreateSubtotal()
        {
            return !_avm.IsInWindowClosingProcess && _avm.CurrentDocument != null;
        }

        /// <summary>
        /// Looks up the table cell at each selection's end in the current sub-document; All is true
        /// only if every lookup found a cell, and it is also true when there are no selections.
        /// </summary>
        private bool IsSelectionInTable()
        {
            var documentContent = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            var selections = documentContent.Selections;
            return documentContent
                .GetFromCurrentSubDocument(sd => selections
                    .Select(s => sd.TryGetTableCell(s.End.ToInt())).ToList())
                .All(c => c != null);
        }

        private bool DoesSelectedRowsOrColumnsHaveAtLeastTwoNumericDataObjects()
        {
            var documentContent = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            // Each selection range contributes the cells of the row holding its start position,
            // limited to cells whose start lies inside that range.
            var ecs = documentContent.Selections
                .SelectMany(s => documentContent.Tables.GetTableCell(s.Start).Row.Cells
                    .Where(c => s.Contains(c.Range.Start)));

            foreach (var e in ecs)
            {
                // Only anchor bookmarks count, and each is reduced to the id of its tag anchor.
                var dataObjectsIdsInThisCell = documentContent.Bookmarks.Get(e.Range)
                    .Where(b => b.IsAnchorBookmark())
                    .Select(b => b.GetTagAnchorId());
                AddNumericDataObjectsInMatrix(e.Row.Index, e.Index, dataObjectsIdsInThisCell);
            }

            // Example: numeric cells at (0,1), (0,2) and (1,1) give rows {0,1} and columns {1,2},
            // so both lists are filled; cells at (0,1), (0,2) and (0,3) give one row, so only row
            // 0 becomes processable.
            var rowIndices = _matrix.Select(ci => ci.RowIndex).Distinct().ToList();
            var columnIndices = _matrix.Select(ci => ci.ColumnIndex).Distinct().ToList();

            if (columnIndices.Count > 1)
                _processableRowIndices.AddRange(rowIndices);

            if (rowIndices.Count > 1)
                _processableColumnIndices.AddRange(columnIndices);

            return _processableRowIndices.Count > 0 || _processableColumnIndices.Count > 0;
        }

        /// <summary>
        /// Adds the numeric anchors of one cell to the matrix; anchor ids that do not resolve to a
        /// tag anchor are skipped.
        /// </summary>
        private void AddNumericDataObjectsInMatrix(int rowIndex, int columnIndex, IEnumerable<string> dataObjectsIdsInThisCell)
        {
            foreach (var d in dataObjectsIdsInThisCell)
            {
                var anchor = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(d);
                if (anchor == null)
                    continue;

                // Only tags whose data type resolves to Numeric take part. Other tags in the
                // same cell are ignored.
                var dataType = _validationService.GetTagDataType(anchor.Data.Type, string.Empty);
                if (dataType != DataType.Numeric)
                    continue;

                // The cell is matched by its row and column index, and a new id is appended to the
                // entry found.
                var cim = _matrix.FirstOrDefault(ci => ci.RowIndex == rowIndex && ci.ColumnIndex == columnIndex);
                if (cim != null && !cim.AnchorIDs.Contains(d))
                    cim.AnchorIDs.Add(d);
                else
                {
                    var newCim = new CellInfoMatrix
                    {
                        RowIndex = rowIndex,
                        ColumnIndex = columnIndex,
                    };
                    newCim.AnchorIDs.Add(d);
                    _matrix.Add(newCim);
                }
            }
        }

        /// <summary>
        /// The dialog is resolved from the container and owned by the main window; it receives the
        /// processable indices before it is shown.
        /// </summary>
        private void ShowDialog()
        {
            Log.Info("Show 'Create Subtotals' Dialog");
            var createSubtotalsdialog = _container.Resolve<CreateSubtotalsDialog.CreateSubtotalsDialog>();
            createSubtotalsdialog.Owner = Application.Current.MainWindow;
            createSubtotalsdialog.CreateSubtotalsViewModel.Initialise(_processableRowIndices, _processableColumnIndices);
            var result = createSubtotalsdialog.ShowDialog();
            // ShowDialog returns a nullable bool, so both false and null count as cancel and
            // nothing is changed.
            if (result != true)
                return;

            CreateSubtotalsDialog(createSubtotalsdialog.CreateSubtotalsViewModel.IsRow,
                createSubtotalsdialog.CreateSubtotalsViewModel.IsFirstObjectTheTotal,
                createSubtotalsdialog.CreateSubtotalsViewModel.IsLastObjectTheTotal,
                createSubtotalsdialog.CreateSubtotalsViewModel.ShouldIgnoreOtherSubtotal);
        }

        /// <summary>
        /// Runs under a busy indicator and makes one calculation per processable row or column; the
        /// isRow flag alone decides which list is used.
        /// </summary>
        private void CreateSubtotalsDialog(bool isRow, bool isFirstObjectTheTotal, bool isLastObjectTheTotal,
            bool shouldIgnoreOtherSubtotal)
        {
            _avm.StartUILevelBusyIndicator("Creating Subtotals...", 100);

            var hasSuccess = false;
            var hasCircularRef = false;

            List<string> anchorIdsToBeRefreshed = new List<string>();
            if (isRow)
            {
                foreach (var processableRIndex in _processableRowIndices)
                {
                    // Columns come in the order they first appear in the matrix, not sorted by
                    // index, so the first and last anchors follow the order in which cells were
                    // scanned.
                    var cIndices = _matrix.Where(ci => ci.RowIndex == processableRIndex).Select(ci => ci.ColumnIndex).Distinct().ToList();
                    var orderedAnchorIds = new List<string>();
                    foreach (var cIndex in cIndices)
                    {
                        // First is safe here because each column index was taken from an entry in
                        // this row.
                        var itemInTheGivenMatrix = _matrix.Where(ci => ci.RowIndex == processableRIndex && ci.ColumnIndex == cIndex).ToList();
                        orderedAnchorIds.AddRange(itemInTheGivenMatrix.First().AnchorIDs);
                    }

                    var result = CreateCalculationAdaptor(orderedAnchorIds, isFirstObjectTheTotal, shouldIgnoreOtherSubtotal);
                    // The non-short-circuit & still evaluates the Count check; the total's id is
                    // queued for refresh whatever the result, and both ends are queued when both
                    // flags are set.
                    if (orderedAnchorIds.Count > 0 & isFirstObjectTheTotal)
                        anchorIdsToBeRefreshed.Add(orderedAnchorIds.First());
                    if (orderedAnchorIds.Count > 0 & isLastObjectTheTotal)
                        anchorIdsToBeRefreshed.Add(orderedAnchorIds.Last());

                    // A cycle in one row does not clear a success in another, so mixed outcomes
                    // show both messages.
                    if (result == CreateCalculationResult.CircularReferenceFound)
                        hasCircularRef = true;
                    else if (result == CreateCalculationResult.Success)
                        hasSuccess = true;
                }
            }
            else //isColumn
            {
                foreach (var processableCIndex in _processableColumnIndices)
                {
                    // Rows come in the order they first appear in the matrix, which sets the first
                    // and last anchor of each column.
                    var rIndices = _matrix.Where(ci => ci.ColumnIndex == processableCIndex).Select(ci => ci.RowIndex).Distinct().ToList();
                    var orderedAnchorIds = new List<string>();
                    foreach (var rIndex in rIndices)
                    {
                        // First is safe here because each row index was taken from an entry in
                        // this column.
                        var itemInTheGivenMatrix = _matrix.Where(ci => ci.RowIndex == rIndex && ci.ColumnIndex == processableCIndex).ToList();
                        orderedAnchorIds.AddRange(itemInTheGivenMatrix.First().AnchorIDs);
                    }

                    var result = CreateCalculationAdaptor(orderedAnchorIds, isFirstObjectTheTotal, shouldIgnoreOtherSubtotal);
                    // Same refresh rule as in the row branch: the total's id is queued whatever
                    // the calculation result.
                    if (orderedAnchorIds.Count > 0 & isFirstObjectTheTotal)
                        anchorIdsToBeRefreshed.Add(orderedAnchorIds.First());
                    if (orderedAnchorIds.Count > 0 & isLastObjectTheTotal)
                        anchorIdsToBeRefreshed.Add(orderedAnchorIds.Last());

                    // Results are combined across columns in the same way as across rows.
                    if (result == CreateCalculationResult.CircularReferenceFound)
                        hasCircularRef = true;
                    else if (result == CreateCalculationResult.Success)
                        hasSuccess = true;
                }
            }

            // The tags, their styles, the editor and the dirty flag are refreshed only if at least
            // one calculation succeeded.
            if (!hasSuccess)
                _messageService.ShowInformation(Resources.CreateSubtotalUnSuccessfulMessage);
            else
            {
                _avm.UpdateInlineTagsInternal(anchorIdsToBeRefreshed, false, true);
                _avm.RefreshTagVisualStylesInternal(anchorIdsToBeRefreshed);
                _avm.NewEditor.Refresh();
                _currentDocumentService.CurrentDocument.MakeDirty();
            }

            // The circular-reference error is shown in addition to any success; the message panel
            // already names each affected anchor.
            if (hasCircularRef)
                _messageService.ShowError(Resources.CreateSubtotalCircularReferenceMessage);

            // The busy indicator is ended on both the success and the failure path of this method.
            _avm.EndUILevelBusyIndicator();
        }

        /// <summary>
        /// Turns one ordered list into a calculation on its total anchor. Example: [A,B,C] with the
        /// first object as total makes A compute "B + C".
        /// </summary>
        private CreateCalculationResult CreateCalculationAdaptor(IList<string> orderedAnchorIds, bool isFirstObjectTheTotal,
            bool shouldIgnoreOtherSubtotal)
        {
            string subtotalAnchorId;
            IGenericDataObject calculationDataObject = null;
            ITagAnchor subtotalAnchor = null;
            // Works on a copy so that removing the total does not change the caller's list, which
            // later reads First and Last for the refresh.
            orderedAnchorIds = orderedAnchorIds.ToList();
            if (isFirstObjectTheTotal)
            {
                subtotalAnchorId = orderedAnchorIds.First();
                orderedAnchorIds.RemoveAt(0);

                // Filtering happens after the total is removed, so the total is never dropped as
                // another subtotal.
                orderedAnchorIds = ExcludeOtherSubtotalsIfNeeded(orderedAnchorIds, shouldIgnoreOtherSubtotal);
                // When no summands remain (a single anchor, or only other subtotals), no data
                // object is built and the method returns Failure.
                if (orderedAnchorIds.Any())
                {
                    subtotalAnchor = _avm.CurrentDocument.TagAnchors.Find(subtotalAnchorId);
                    // The total's current data is converted through the data service into a
                    // calculation adaptor object with an absolute source scale.
                    calculationDataObject = _dataService.GetDataObject(typeof(CalculationDataAdaptor).FullName, subtotalAnchor.Data);
                    calculationDataObject.SourceScale = Scale.Absolute;
                }
            }
            else
            {
                subtotalAnchorId = orderedAnchorIds.Last();
                orderedAnchorIds.RemoveAt(orderedAnchorIds.Count - 1);

                orderedAnchorIds = ExcludeOtherSubtotalsIfNeeded(orderedAnchorIds, shouldIgnoreOtherSubtotal);
                if (orderedAnchorIds.Any())
                {
                    subtotalAnchor = _avm.CurrentDocument.TagAnchors.Find(subtotalAnchorId);
                    calculationDataObject = _dataService.GetDataObject(typeof(CalculationDataAdaptor).FullName, subtotalAnchor.Data);
                    calculationDataObject.SourceScale = Scale.Absolute;
                }
            }

            // Covers both an empty summand list and a missing data object.
            if (!orderedAnchorIds.Any() || calculationDataObject == null)
                return CreateCalculationResult.Failure;

            // Example: summands B and C give the expression "B + C".
            var expression = string.Join(" + ", orderedAnchorIds);
            // The existing Calculation configuration is parsed, the summand ids are appended to
            // its ids, the expression is replaced, and the result is serialized back.
            var customValidationRuleViewModel = _customValidationRuleFactory.FromXml(calculationDataObject.Configuration["Calculation"]);
            customValidationRuleViewModel.AnchorIds.AddRange(orderedAnchorIds);
            customValidationRuleViewModel.InvariantExpression = expression;
            calculationDataObject.Configuration["Calculation"] = _customValidationRuleFactory.ToXml(customValidationRuleViewModel).ToString();
            // The data is assigned before the cycle check; only the success path below calls
            // Update and SaveChanges.
            subtotalAnchor.Data = calculationDataObject;

            if (DoesAnchorFormCircularReference(subtotalAnchor, customValidationRuleViewModel))
            {
                ShowAddSubtotalMessage(Resources.CreateSubtotalCircularReferenceMessage, MessageItemStatusEnum.Error, subtotalAnchor);
                return CreateCalculationResult.CircularReferenceFound;
            }

            ShowAddSubtotalMessage(Resources.CreateSubtotalSuccessfulMessage, MessageItemStatusEnum.Done, subtotalAnchor);
            // The anchor change is saved first, then the table cells.
            _avm.CurrentDocument.TagAnchors.Update(subtotalAnchor); _avm.CurrentDocument.TagAnchors.SaveChanges();
            _avm.CurrentDocument.TableCells.SaveChanges();

            return CreateCalculationResult.Success;
        }

        /// <summary>
        /// Builds a topological sort from the anchor over the rule's anchor ids; any cycled id
        /// means the total depends on itself, for example when B already sums A and A is now set to
        /// sum B.
        /// </summary>
        private bool DoesAnchorFormCircularReference(ITagAnchor anchor, ICustomValidationRuleViewModel customValidationRuleViewModel)
        {
            var topologicalSortResults = _topologicalSortService.CreateTopologicalSort(
                _currentDocumentService.CurrentDocument,
                customValidationRuleViewModel.AnchorIds,
                anchor.Id, customValidationRuleViewModel);
            return topologicalSortResults.CycledIds.Any();
        }

        /// <summary>
        /// Adds an Add Subtotals entry for the anchor, with its position, the current time and its
        /// segment name.
        /// </summary>
        private void ShowAddSubtotalMessage(string message, MessageItemStatusEnum status, ITagAnchor anchor)
        {
            _messagesPanel.AddMessage(new MessageItem
            {
                AnchorID = anchor.Id,
                Category = MessageCategoryType.AddSubtotals,
                Status = status,
                Message = message,
                Date = DateTime.Now,
                Position = anchor.Position,
                FullSegmentName = anchor.DocumentSegmentId != Guid.Empty ? GetSegmentFullName(anchor.DocumentSegmentId) : string.Empty
            });
        }

        /// <summary>
        /// Asks the segment hierarchy service for the full name of the segment in the current
        /// document.
        /// </summary>
        private string GetSegmentFullName(Guid segmentId)
        {
            return _segmentHierarchyService.Execute(
                   new GetSegmentItemFullNameQuery(_currentDocumentService.CurrentDocument.Id, segmentId));
        }


        /// <summary>
        /// When asked to, keeps only anchors whose adaptor is not a calculation adaptor, so
        /// existing subtotals are left out of the sum; otherwise the list is returned unchanged.
        /// </summary>
        private IList<string> ExcludeOtherSubtotalsIfNeeded(IList<string> orderedAnchorIds, bool shouldIgnoreOtherSubtotal)
        {
            if (shouldIgnoreOtherSubtotal)
            {
                return _avm.CurrentDocument.TagAnchors.GetAnchors(orderedAnchorIds)
                    .Where(a => a.Data.AdaptorType != typeof(CalculationDataAdaptor).ToString())
                    .Select(a => a.Id).ToList();
            }

            return orderedAnchorIds;
        }
        #endregion
    }
}
