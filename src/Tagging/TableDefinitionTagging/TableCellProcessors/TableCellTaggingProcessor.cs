/*
 * Tags table cells. For each dimensionally valid cell, the tag builder creates a tag with a new
 * GUID and a data cell item, and the tag, its anchor and the data cell are then stored through the
 * document cache updater. An invalid cell is logged as a high warning only when it is in the first
 * row of a typed-row table; other invalid cells are skipped silently.
 */
using System;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Prism.Logging;
using Tagging.TableDefinitionTagging.DimensionalValidators;
using Tagging.TableDefinitionTagging.TableCellTagBuilders;

namespace Tagging.TableDefinitionTagging.TableCellProcessors
{
	internal sealed class TableCellTaggingProcessor : TableCellProcessorBase, ITableCellTaggingProcessor
    {
        private readonly ITableCellTagBuilder _tagBuilder;
        private readonly DocumentCacheUpdater _documentCacheUpdater;

        public TableCellTaggingProcessor(
            ILoggerFacade logger,
            ApplicationTaxonomy taxonomy,
            DimensionalKeyIndex validDimensionalKeys,
            DocumentCacheUpdater documentCacheUpdater,
            IDimensionalValidatorFactory dimensionalValidatorFactory,
            ITableCellTagBuilder tagBuilder,
            Services.Contracts.ITaxonomyHypercubesService taxonomyHypercubesService)
            : base(logger, taxonomy, validDimensionalKeys, dimensionalValidatorFactory, taxonomyHypercubesService)
        {
            Ensure.That(documentCacheUpdater, nameof(documentCacheUpdater)).IsNotNull();
            Ensure.That(tagBuilder, nameof(tagBuilder)).IsNotNull();

            _tagBuilder = tagBuilder;
            _documentCacheUpdater = documentCacheUpdater;
        }

        protected override void ProcessDimensionallyValidCell(TaxonomyData.TaxonomyNode taxonomyNode, ITableCellData dataCell)
        {
            // Creation must come first, because caching reads the builder's Tag, Anchor and
            // DataCellItem as left by these calls.
            CreateCellTag(taxonomyNode, dataCell);
            CacheCellTag();
        }

        protected override void ProcessDimensionallyInvalidCell(ITableCellData dataCell)
        {
            // Only first-row cells of typed-row tables are reported; any other invalid cell is
            // dropped without logging.
            if (!IsFirstRowOfVariableRowTable(TableDefinition, dataCell))
            {
                return;
            }

            LogDimensionallyInvalidCell(dataCell);
        }
        
        private void CacheCellTag()
        {
            _documentCacheUpdater.StoreTag(_tagBuilder.Tag);
            _documentCacheUpdater.StoreAnchor(_tagBuilder.Anchor);
            // The data cell is stored together with its anchor.
            _documentCacheUpdater.StoreDataCell(_tagBuilder.DataCellItem, _tagBuilder.Anchor);
        }

        private void CreateCellTag(TaxonomyData.TaxonomyNode taxonomyNode, ITableCellData dataCell)
        {
            // The validator built for this cell, a new GUID string per cell and the
            // ShouldInitialiseDataPoints flag all go to the builder.
            _tagBuilder.CreateTag(
                taxonomyNode,
                DimensionalValidator,
                Guid.NewGuid().ToString(),
                true,
                TableDefinition.TableCode,
                dataCell.CellCodes,
                ShouldInitialiseDataPoints);

            _tagBuilder.CreateDataCellItem(dataCell, TableDefinition, TableReference);
        }

        private void LogDimensionallyInvalidCell(ITableCellData dataCell)
        {
            Logger.WarnHigh("Not dimensionally valid cell: " + GetTableCellDescription(dataCell));
        }

        private bool IsFirstRowOfVariableRowTable(ITableLayoutDefinition tableDefinition, ITableCellData dataCell)
        {
            return tableDefinition.IsTypedRows && IsFirstRowCell(dataCell);
        }
    }
}
