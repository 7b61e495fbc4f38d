/*
 * Finds tag anchors whose calculations reference each other in a cycle and replaces their
 * calculation with a default adaptor. For DPM documents, each table first gets an adaptor from the
 * table resolution service, and the cycled anchors of that table are passed to the removal
 * service. Other documents copy the adaptor data of one manual data object onto each cycled anchor
 * and write the anchor back through Update. Cycled anchors are found by a topological sort over
 * anchor ids, and only the ids it reports in CycledIds are changed.
 */
using Data;
using Data.Interfaces;
using EnsureThat;
using CommonServiceLocator;
using Services.Contracts.CalculationAdaptor;
using Services.Contracts.Data;
using System.Collections.Generic;
using System.Linq;

namespace Services.CalculationAdaptor
{
    internal sealed partial class CircularReferenceResolutionService : ICircularReferenceResolutionService
    {
        private readonly ITopologicalSortService _topologicalSortService;
        private readonly ITableDataAdaptorResolutionService _tableDataAdaptorResolutionService;
        private readonly ICalculationDataObjectRemovalService _calculationDataObjectRemovalService;
        private readonly IDataService _dataService;

        /// <summary>
        /// All four dependencies are checked for null here, so a missing one fails at construction
        /// rather than partway through a replacement.
        /// </summary>
        public CircularReferenceResolutionService(ITopologicalSortService topologicalSortService, ITableDataAdaptorResolutionService tableDataAdaptorResolutionService, ICalculationDataObjectRemovalService calculationDataObjectRemovalService, IDataService dataService)
        {
            Ensure.That(topologicalSortService, nameof(topologicalSortService)).IsNotNull();
            Ensure.That(tableDataAdaptorResolutionService, nameof(tableDataAdaptorResolutionService)).IsNotNull();
            Ensure.That(calculationDataObjectRemovalService, nameof(calculationDataObjectRemovalService)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();

            this._topologicalSortService = topologicalSortService;
            this._tableDataAdaptorResolutionService = tableDataAdaptorResolutionService;
            this._calculationDataObjectRemovalService = calculationDataObjectRemovalService;
            this._dataService = dataService;
        }

        /// <summary>
        /// DPM documents are processed table by table with a table-derived default adaptor; other
        /// documents use the manual adaptor over all tag anchors.
        /// </summary>
        public void ReplaceCircularCalculationsWithDefaultDataAdaptor(IRatDocument document)
        {
            if (document.IsDPMDocument)
            {
                this.ReplaceCircularCalculationsWithDefaultDataAdaptor(document, document.TableReferences.GetAllTableReferences());
            }
            else
            {
                this.ReplaceCircularCalculationsWitManualDataAdaptor(document, document.TagAnchors.Items);
            }
        }

        /// <summary>
        /// Tables are handled one after another, and each one resolves its own adaptor and checks
        /// only its own anchors for cycles.
        /// </summary>
        public void ReplaceCircularCalculationsWithDefaultDataAdaptor(IRatDocument document, IEnumerable<ITableReference> tableReferences)
        {
            foreach (var tableReference in tableReferences)
            {
                this.ReplaceCircularCalculationsWithDefaultDataAdaptor(document, tableReference);
            }
        }

        public void ReplaceCircularCalculationsWithDefaultDataAdaptor(IRatDocument document, ITableReference tableReference)
        {
            // The replacement adaptor is worked out per table, then applied only to the anchors of
            // that table.
            var tableDataAdaptor = this._tableDataAdaptorResolutionService.GetTableDataAdaptor(document, tableReference);
            this.ReplaceCircularCalculationWithDefaultDataAdaptor(document, tableDataAdaptor, document.TagAnchors.GetAnchorsByTableId(tableReference.ReferenceId));
        }

        /// <summary>
        /// Only the anchors that sit in a cycle give up their calculation for the manual adaptor;
        /// their value stays as it is.
        /// </summary>
        private void ReplaceCircularCalculationsWitManualDataAdaptor(IRatDocument document, IEnumerable<ITagAnchor> tagAnchors)
        {
            // One manual data object is built once, before the loop, and serves as the template
            // whose adaptor data is copied into every cycled anchor.
            var manualDataObject = this._dataService.GetDataObject(null, typeof(ManualDataAdaptor).FullName);

            foreach (var tagAnchor in GetCycledTagAnchors(document, tagAnchors))
            {
                tagAnchor.Data.CopyAdaptorDataFrom(manualDataObject);
                // Each changed anchor is passed back to the document's anchor collection inside
                // the loop, right after its adaptor data is replaced.
                document.TagAnchors.Update(tagAnchor);
            }
        }

        private void ReplaceCircularCalculationWithDefaultDataAdaptor(IRatDocument document, TableDataAdaptor tableDataAdaptor, IEnumerable<ITagAnchor> tagAnchors)
        {
            // The anchors passed in here belong to a single table, so only cycles within that
            // table's anchor set are detected.
            foreach (var tagAnchor in GetCycledTagAnchors(document, tagAnchors))
            {
                this._calculationDataObjectRemovalService.ReplaceCalculationWithDefaultTableAdaptor(document, tableDataAdaptor, tagAnchor);
            }
        }

        private IReadOnlyCollection<ITagAnchor> GetCycledTagAnchors(IRatDocument document, IEnumerable<ITagAnchor> tagAnchors)
        {
            // The input is materialized once because it is read twice: once for the ids passed to
            // the sort, and once for the final filter.
            var anchors = tagAnchors.ToList();
            // Putting the ids in a HashSet keeps each lookup in the filter cheap. For example, if
            // the sort reports A and B as cycled out of anchors A, B and C, only A and B are
            // returned, in their input order.
            var cycledIds = new HashSet<string>(GetCycledTagAnchorIds(document, anchors));

            return anchors.Where(ta => cycledIds.Contains(ta.Id)).ToList();
        }

        private IEnumerable<string> GetCycledTagAnchorIds(IRatDocument document, IEnumerable<ITagAnchor> tagAnchors)
        {
            // Only the ids that sit in a cycle are returned; sorted, acyclic anchors are ignored
            // here.
            return this._topologicalSortService.CreateTopologicalSort(document, tagAnchors.Select(ta => ta.Id).ToList()).CycledIds;
        }
    }
}
