/*
 * Relinks every cell of the chosen tables to an Excel named-range data adaptor, then saves the
 * changes and refreshes the editor. GenerateNamedRangesOnSelectedTablesAsync suspends bulk change
 * events, finds the adaptor, and runs ProcessCells and the saves on background tasks. ProcessCells
 * copies the adaptor template into each cell's data object and fills its connection, prefix and
 * scope configuration, reporting progress through UpdateBusyMessage. Events are then resumed,
 * inline tags, styles and selection are refreshed, and EndNamedGeneration is raised.
 */
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Prism.Events;
using Common;
using Common.Constants;
using Common.Helpers;
using Data;
using Data.Extensions;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using Services;
using Services.Contracts.Data;
using Services.Contracts.ReportVariables;
using Tagging.Contracts.Scales;
using GalveRia.TaggingInfrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace GalveRia
{
    public class ExcelAutoLinkManager
    {
        private readonly ApplicationMenuViewModel _avm;
        private readonly TablesDocumentEditorViewModel _tdevm;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        private readonly IDataService _dataService;
        private readonly IDataObjectScalesService _dataObjectScalesService;

        /// <summary>
        /// Raised at the end of each generation run, whether or not a named-range adaptor was
        /// found.
        /// </summary>
        public event EventHandler<EventArgs> EndNamedGeneration;

        public ExcelAutoLinkManager(
            ApplicationMenuViewModel avm,
            TablesDocumentEditorViewModel tdevm,
            IReportVariablesFactory reportVariablesFactory,
            IDataService dataService,
            IDataObjectScalesService dataObjectScalesService)
        {
            // Every dependency is required; a null argument throws here before any field is
            // assigned.
            Ensure.That(avm, nameof(avm)).IsNotNull();
            Ensure.That(tdevm, nameof(tdevm)).IsNotNull();
            Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(dataObjectScalesService, nameof(dataObjectScalesService)).IsNotNull();

            _avm = avm;
            _tdevm = tdevm;
            _reportVariablesFactory = reportVariablesFactory;
            _dataService = dataService;
            _dataObjectScalesService = dataObjectScalesService;
        }

        /// <summary>
        /// This is where the magic happens, besides all the UI stuff. This method takes the selected
        /// table editors and reassigns their cells to use the excel connection's shape aka named range.
        /// </summary>
        public async Task GenerateNamedRangesOnSelectedTablesAsync(IReadOnlyCollection<ITableEditor> selectedTables, bool preserveCalculations, IGenericDataConnection excelConnection)
        {
            // Stop any UI related changes getting bubbled to the main thread.
            // No point in updating the UI while we are updating table cells,
            // we will refresh all once we are done.
            _avm.SuspendBulkChangeEvents();

            _avm.StartUILevelBusyIndicator(Properties.Resources.ExcelDPMNamedRangeAdaptorViewModelBusyMessage, 100);
            // Matching is done on part of the adaptor type name; when no adaptor matches, nothing
            // is changed and bulk change events are resumed without a refresh.
            var namedRangeAdaptor = _dataService.GetAvailableAdaptors(_avm.CurrentDocument).
                FirstOrDefault(adap => adap.TypeName.Contains("ExcelNamedRangeDataAdaptor"));

            if (namedRangeAdaptor != null)
            {
                try
                {
                    // Cell processing runs on a thread-pool task, so the awaiting caller's thread
                    // is free while cells are rewritten.
                    await Task.Run(() =>
                    {
                        // Actually process the cells.
                        ProcessCells(selectedTables, preserveCalculations, excelConnection, namedRangeAdaptor);
                    });

                    // The anchor and cell updates staged in ProcessCells are only persisted by
                    // these two SaveChanges calls, after every cell has been processed.
                    await Task.Run(() =>
                    {
                        // After itereating through all the cells save all
                        // the data to the database.
                        _avm.CurrentDocument.TagAnchors.SaveChanges();
                        _avm.CurrentDocument.TableCells.SaveChanges();
                    });

                    _avm.BusyMessage = Properties.Resources.ExcelDPMNamedRangeAdaptorViewModelRefreshingCellsBusyMessage;
                }
                finally
                {
                    // Events are resumed before the refresh below so the inline tag update and the
                    // table change events reach the UI, and also when processing or saving throws.
                    _avm.ResumeBulkChangeEvents();
                }

                // Populates the Cells collection and fires events for the Data Connections ribbon button to
                // show up since we have a table with Dynamic Data Adaptors.
                var currentSelectedTableCells = _tdevm.SelectedTable.Cells.Select(cell => cell.TagIdRef).ToList();
                // The tag ids come from the editor's currently selected table, not from the
                // selectedTables argument, so only that table's inline tags are refreshed.
                await Task.Run(() =>
                {
                    _avm.UpdateInlineTagsInternal(currentSelectedTableCells, false, true);
                });

                // When source connections are enabled, the connection id is read from the selected
                // table's reference; typed-row tables get it set directly in ProcessCells.
                if (_tdevm.SourceConnectionsEnabled)
                {
                    // Need to manually tell the Data Adaptors ribbon filter combo which connection
                    // is selected when we link cells to an Excel Named Range.
                    _tdevm.SetSelectedSourceConnection(_tdevm.SelectedTable.Reference.ConnectionId);
                }

                if (!_tdevm.SelectedTable.Definition.IsTypedDimensional)
                {
                    _avm.RaiseAnchorCollectionChanged();
                }

                if (!_tdevm.SelectedTable.Definition.IsTypedDimensional)
                {
                    _avm.RefreshTagVisualStylesInternal(currentSelectedTableCells);
                }

                // Raised in every path where an adaptor was found, after the anchor and style
                // refreshes, so listeners see the final cell state.
                _avm.RaiseSelectedTableChanged();
            }
            else
            {
                _avm.ResumeBulkChangeEvents();
            }

            // Reached after either branch, so the busy indicator closes and EndNamedGeneration
            // fires even when nothing was linked.
            _avm.EndUILevelBusyIndicator();
            EndNamedGeneration.Raise(this, new EventArgs());
        }

        private void ProcessCells(IReadOnlyCollection<ITableEditor> selectedTables, bool preserveCalculations, IGenericDataConnection excelConnection,
                                    DataAdaptorInfo namedRangeAdaptor)
        {
            // Cell selection is cleared before any cell is rewritten.
            _tdevm.ClearCellSelection();

            // A single data object built from the adaptor type acts as the template whose adaptor
            // data is copied into every cell.
            var namedRangeDataObject = _dataService.GetDataObject(null, namedRangeAdaptor.TypeName);

            // The total counts all cells of all selected tables, including typed-row tables and
            // calculation cells skipped later, and is the divisor for progress and time estimates.
            var totalCellCount = selectedTables.Aggregate(0,
                                                          (current, tab) => current + tab.Cells.Count);
            var totalTablesSelected = selectedTables.Count;
            var tableNoCounter = 0;
            var cellNoCounter = 0;
            var startTime = DateTime.Now;

            foreach (var table in selectedTables)
            {
                tableNoCounter = tableNoCounter + 1;

                // Typed-row tables have no cells rewritten; only their table reference is pointed
                // at the Excel connection.
                if (!table.Definition.IsTypedRows)
                {
                    // With preserveCalculations set, cells whose adaptor is the calculation
                    // adaptor are left untouched; otherwise every cell is relinked.
                    var cells = preserveCalculations
                        ? table.Cells.Where(cel => cel.Anchor.Data.AdaptorType != typeof(Services.CalculationAdaptor.CalculationDataAdaptor).FullName).ToList()
                        : table.Cells.ToList();

                    foreach (var tableCell in cells)
                    {
                        var singleCellPerformance = PerformanceHelper.Start("XXXXXX-Updating cell");

                        var copyAdaptorDataFrom = PerformanceHelper.Start("XXXXXX-Copying adaptor From");
                        // The adaptor data is copied first, because the scale update, value reset
                        // and configuration writes below all act on the relinked data object.
                        tableCell.Anchor.Data.CopyAdaptorDataFrom(namedRangeDataObject);
                        _dataObjectScalesService.UpdateDataObjectScaleByAdaptorType(tableCell.Anchor.Data, tableCell.Anchor);
                        tableCell.Anchor.Data.Value = string.Empty;
                        
                        // Percent-based item types get an absolute source scale, which overrides
                        // whatever the scale service assigned just above.
                        if (XbrliItemTypeNames.IsPercentBased(tableCell.Anchor.Data.Type))
                        {
                            tableCell.Anchor.Data.SourceScale = Scale.Absolute;
                        }
                        PerformanceHelper.Stop(copyAdaptorDataFrom);

                        
                        var changeConnectionId = PerformanceHelper.Start("XXXXXX-Changing Connection Id");
                        // The cell is bound to the chosen Excel connection by its unique id.
                        tableCell.Anchor.Data.Configuration["ConnectionId"] = excelConnection.UniqueId;
                        PerformanceHelper.Stop(changeConnectionId);

                        var getPrefix = PerformanceHelper.Start("XXXXXX-Getting Prefix");
                        var reportVariable = _reportVariablesFactory.CreateManualReportVariable();
                        // The prefix is the cell's named-range value wrapped in a manual report
                        // variable and serialized to XML.
                        reportVariable.Value = tableCell.GetNamedRangeValue();
                        var variableXml = _reportVariablesFactory.ToXml(reportVariable);
                        PerformanceHelper.Stop(getPrefix);

                        var changePrefix = PerformanceHelper.Start("XXXXXX-Changing Prefix");
                        tableCell.Anchor.Data.Configuration["Prefix"] = variableXml;
                        PerformanceHelper.Stop(changePrefix);


                        var changeScope = PerformanceHelper.Start("XXXXXX-Changing Scope");
                        // Scope defaults to the table code; multi-dimensional tables use a sheet
                        // name made unique against all tables in the editor.
                        string scope = table.Reference.TableCode;
                        if (table.Reference.IsMultiDimensional)
                        {
                            scope = TaggingHelper.GetUniqueExcelSheetName(table, _tdevm.Tables.ToList());
                        }
                        tableCell.Anchor.Data.Configuration["Scope"] = scope;
                        PerformanceHelper.Stop(changeScope);

                        PerformanceHelper.Stop(singleCellPerformance);

                        cellNoCounter = cellNoCounter + 1;
                        // Integer division truncates: 7 cells of 30 gives 700 / 30 = 23 percent;
                        // the divisor is at least 1 here because this table has cells.
                        var cellCountPercentage = cellNoCounter * 100 / totalCellCount;

                        var currentTimeMeasure = DateTime.Now - startTime;
                        // Remaining time is average time per cell times total cells minus elapsed
                        // time; 10 cells in 2000 ms with 50 total gives 200 × 50 − 2000 = 8000 ms,
                        // shown as 0 h 0 m 8 s.
                        var estTime = TimeSpan.FromMilliseconds(
                            Convert.ToDouble(
                                Convert.ToDecimal(
                                    Convert.ToDecimal(currentTimeMeasure.TotalMilliseconds / cellNoCounter) * totalCellCount) - Convert.ToDecimal(currentTimeMeasure.TotalMilliseconds)
                                )
                        );
                        UpdateBusyMessage(tableNoCounter, totalTablesSelected, cellCountPercentage, estTime.Hours, estTime.Minutes, estTime.Seconds);

                        // Updates are only staged here; they are written by the SaveChanges calls
                        // after processing completes.
                        _avm.CurrentDocument.TagAnchors.Update(tableCell.Anchor);
                        _avm.CurrentDocument.TableCells.Update(tableCell);
                    }
                }
                else
                {
                    // The connection id is assigned to the table reference, with no per-cell
                    // changes.
                    table.Reference.ConnectionId = excelConnection.UniqueId;
                }
            }
        }

        /// <summary>
        /// Formats the progress message with table position, percent done and the remaining hours,
        /// minutes and seconds.
        /// </summary>
        private void UpdateBusyMessage(int tableNoCounter, int totalTablesSelected, decimal percentageComplete, int hours, int minutes, int seconds)
        {
            // Invoke with Send priority runs the assignment synchronously on the dispatcher tied
            // to the calling thread before the cell loop continues.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                _avm.BusyMessage =
                string.Format(
                    Properties.Resources.ExcelDPMNamedRangeAdaptorViewModelTimeLeftBusyMessage, tableNoCounter, totalTablesSelected,
                    percentageComplete, hours, minutes, seconds);
            }, DispatcherPriority.Send);
        }
    }
}
