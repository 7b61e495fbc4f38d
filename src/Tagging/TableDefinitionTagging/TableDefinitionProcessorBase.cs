/*
 * Runs a table definition's data cells through per-thread cell processors made by a subclass,
 * reporting progress in batches. ProcessTable stores the table in fields and, for most tables,
 * processes all cells in one parallel pass. For tables with typed rows, it processes the first
 * row, builds the dimensional key index from it in RefreshLinks mode, and only then processes the
 * other rows. Finally it returns the anchor ids from GetUpdatedAnchorIds, which subclasses
 * override to flush their results.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Data;
using Data.Interfaces;
using EnsureThat;
using Tagging.Contracts;
using Tagging.Properties;
using Tagging.TableDefinitionTagging.TableCellProcessors;

namespace Tagging.TableDefinitionTagging
{
    internal abstract class TableDefinitionProcessorBase : ITableDefinitionProcessor
    {
        /// <summary>
        /// These fields hold the table of the current ProcessTable call and are read by every
        /// worker thread; a new call replaces them.
        /// </summary>
        private ITableReference _tableReference;
        private ITableLayoutDefinition _tableDefinition;
        private ConcurrentProgressReporter _progressReporter;

        protected TableDefinitionProcessorBase(ApplicationTaxonomy taxonomy, ICellProcessorFactory cellTaggingProcessorFactory)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
            Ensure.That(cellTaggingProcessorFactory, nameof(cellTaggingProcessorFactory)).IsNotNull();

            Taxonomy = taxonomy;
            CellProcessorFactory = cellTaggingProcessorFactory;
            ValidDimensionalKeysIndex = new DimensionalKeyIndex();
        }

        protected ICellProcessorFactory CellProcessorFactory { get; }
        protected ApplicationTaxonomy Taxonomy { get; }
        protected DimensionalKeyIndex ValidDimensionalKeysIndex { get; }

        public bool ShouldInitialiseDataPoints { get; set; }

        public bool ShouldForceDimensionalValidation { get; set; }

        public IProgress<ProgressReportData> ProgressReport { get; set; }
        
        public IEnumerable<string> ProcessTable(ITableReference tableReference, ITableLayoutDefinition tableDefinition, ValidationMode mode, bool shouldAddDefaultMembers)
        {
            InitializeProcessor(tableDefinition, tableReference);

            if (tableDefinition.IsTypedRows)
            {
                ProcessVariableRowTable(mode, shouldAddDefaultMembers);
            }
            else
            {
                ProcessCells(tableDefinition.DataCells.ToList(), mode, shouldAddDefaultMembers);
            }

            return GetUpdatedAnchorIds();
        }

        protected abstract ITableCellProcessor CreateCellProcessor();

        /// <summary>
        /// The table must be set before the progress reporter is made, because the reporter's total
        /// is the table's data cell count.
        /// </summary>
        protected virtual void InitializeProcessor(ITableLayoutDefinition tableDefinition, ITableReference tableReference)
        {
            SetTable(tableDefinition, tableReference);
            CreateProgressReporter();
        }

        protected virtual IEnumerable<string> GetUpdatedAnchorIds()
        {
            return Enumerable.Empty<string>();
        }

        private void SetTable(ITableLayoutDefinition tableDefinition, ITableReference tableReference)
        {
            _tableDefinition = tableDefinition;
            _tableReference = tableReference;
        }

        private void CreateProgressReporter()
        {
            // Without a progress sink no reporter is made, and ReportProgress then does nothing.
            if (ProgressReport == null)
            {
                return;
            }

            _progressReporter = new ConcurrentProgressReporter(ProgressReport, Resources.TablesDefinitionsTaggingProgressMessage, _tableDefinition.DataCells.Count);
        }

        private void ProcessVariableRowTable(ValidationMode mode, bool shouldAddDefaultMembers)
        {
            ProcessCells(GetFirstRowCells(), mode, shouldAddDefaultMembers);

            // The index is built only in RefreshLinks mode, so in other modes the later rows must
            // not query it.
            if (mode == ValidationMode.RefreshLinks)
            {
                ValidDimensionalKeysIndex.BuildIndex();
            }

            // The remaining rows are sorted by Y, so each parallel range covers consecutive rows
            // in order.
            ProcessCells(GetNonFirstRowCellsOrderedByRows(), mode, shouldAddDefaultMembers);
        }

        private IList<ITableCellData> GetFirstRowCells()
        {
            return _tableDefinition.DataCells.Where(IsFirstRowCell)
                                   .ToList();
        }

        private IList<ITableCellData> GetNonFirstRowCellsOrderedByRows()
        {
            return GetNonFirstRowCells().OrderBy(cell => cell.Y)
                                        .ToList();
        }

        private IEnumerable<ITableCellData> GetNonFirstRowCells()
        {
            return _tableDefinition.DataCells.Where(cell => !IsFirstRowCell(cell));
        }

        /// <summary>
        /// A cell is in the first row when its Y equals the row offset; with row offset 4, a cell
        /// at Y 4 is in the first row and one at Y 5 is not.
        /// </summary>
        private bool IsFirstRowCell(ITableCellData cell)
        {
            return cell.Y - _tableDefinition.RowOffset == 0;
        }

        private void ProcessCells(IList<ITableCellData> cells, ValidationMode mode, bool shouldAddDefaultMembers)
        {
            // Partitioner.Create throws when the upper bound is not above the lower bound, so an
            // empty list must return here.
            if (cells.Count == 0)
            {
                return;
            }

            // The range partitioner splits indexes 0 to Count into contiguous chunks. Each chunk
            // gets its own processor, so no processor is used by two threads in this loop.
            Parallel.ForEach(Partitioner.Create(0, cells.Count), cellIndexRange =>
            {
                var processor = InitializeCellProcessor();
                var delta = 0;

                for (var i = cellIndexRange.Item1; i < cellIndexRange.Item2; i++)
                {
                    processor.ProcessCell(cells[i], _tableReference, _tableDefinition, mode, shouldAddDefaultMembers);

                    // Progress is reported every 25 cells, with the remainder at the end; a chunk
                    // of 60 cells reports 25, 25 and then 10.
                    if (++delta == 25)
                    {
                        ReportProgress(delta);
                        delta = 0;
                    }
                }

                if (delta > 0)
                {
                    ReportProgress(delta);
                }
            });
        }

        private ITableCellProcessor InitializeCellProcessor()
        {
            var processor = CreateCellProcessor();
            processor.ShouldForceDimensionalValidation = ShouldForceDimensionalValidation;
            processor.ShouldInitialiseDataPoints = ShouldInitialiseDataPoints;

            return processor;
        }

        private void ReportProgress(int delta)
        {
            _progressReporter?.Report(delta);
        }
    }
}
