/*
 * Runs table cells through tagging processors that share one cache updater per table, then writes
 * the collected results into the document and returns the ids of the stored anchors.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using EnsureThat;
using Tagging.Contracts;
using Tagging.TableDefinitionTagging.TableCellProcessors;

namespace Tagging.TableDefinitionTagging
{
    internal sealed class TableDefinitionTaggingProcessor : TableDefinitionProcessorBase, ITableDefinitionTaggingProcessor
    {
        private readonly IDocumentCacheUpdaterFactory _documentCacheUpdaterFactory;
        private IDocumentCacheUpdater _documentCacheUpdater;

        public TableDefinitionTaggingProcessor(
            ApplicationTaxonomy taxonomy,
            ICellProcessorFactory cellTaggingProcessorFactory,
            IDocumentCacheUpdaterFactory documentCacheUpdaterFactory)
            : base(taxonomy, cellTaggingProcessorFactory)
        {
            Ensure.That(documentCacheUpdaterFactory, nameof(documentCacheUpdaterFactory)).IsNotNull();

            _documentCacheUpdaterFactory = documentCacheUpdaterFactory;
        }

        protected override ITableCellProcessor CreateCellProcessor()
        {
            return CellProcessorFactory.CreateTaggingProcessor(Taxonomy, ValidDimensionalKeysIndex, _documentCacheUpdater);
        }

        protected override void InitializeProcessor(ITableLayoutDefinition tableDefinition, ITableReference tableReference)
        {
            base.InitializeProcessor(tableDefinition, tableReference);
            // The updater is made after the base setup and before any cell is processed, because
            // CreateCellProcessor hands this same updater to every worker's processor, so it is
            // shared by all parallel workers.
            CreateDocumentCacheUpdater(tableReference);
        }

        protected override IEnumerable<string> GetUpdatedAnchorIds()
        {
            // ProcessTable calls this after every cell has run, so the document receives all tags,
            // anchors and cells in one update before the ids are read.
            _documentCacheUpdater.UpdateDocument();
            return _documentCacheUpdater.GetUpdatedAnchorIds();
        }

        private void CreateDocumentCacheUpdater(ITableReference tableReference)
        {
            _documentCacheUpdater = _documentCacheUpdaterFactory.Create(tableReference);
        }
    }
}
