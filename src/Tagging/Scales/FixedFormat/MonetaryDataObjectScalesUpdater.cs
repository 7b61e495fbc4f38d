/*
 * Reapplies scale settings to monetary data objects through a shared scales service, but only when
 * the current document is a DPM document and the object has a value. There are three entry points:
 * two take a tag anchor, and one takes a data object together with its table code and cell codes.
 * The anchor paths look up the table code and cell codes from the current document's table cells.
 * The single-argument anchor overload also takes the type name from the anchor's first tag and the
 * taxonomy from the document. Every path passes through the same gate, and the current document is
 * read fresh on each use.
 */
namespace Tagging.Scales.FixedFormat
{
    using System.Collections.Generic;
    using System.Linq;

    using Contracts.Scales;

    using Data;
    using Data.Interfaces;

    using EnsureThat;

    using Services.Contracts;
    using Services.Contracts.CurrentDocument;
    using Services.Contracts.Validation;

    /// <summary>
    /// Reapplies scale settings on monetary data objects, only in DPM documents.
    /// </summary>
    internal sealed class MonetaryDataObjectScalesUpdater : IMonetaryDataObjectScalesUpdater
    {
        /// <summary>
        /// Every path that passes the gate ends in a call to this service.
        /// </summary>
        private readonly IDataObjectScalesService _dataObjectScalesService;

        private readonly IValidationService _validationService;

        private readonly ICurrentDocumentService _currentDocumentService;

        /// <summary>
        /// Used both for the gate's monetary check and for the single-argument anchor overload.
        /// </summary>
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

        public MonetaryDataObjectScalesUpdater(
            IDataObjectScalesService dataObjectScalesService,
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            IDocumentTaxonomyFinder documentTaxonomyFinder)
        {
            Ensure.That(dataObjectScalesService, "dataObjectScalesService").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(documentTaxonomyFinder, "documentTaxonomyFinder").IsNotNull();

            this._dataObjectScalesService = dataObjectScalesService;
            this._validationService = validationService;
            this._currentDocumentService = currentDocumentService;
            this._documentTaxonomyFinder = documentTaxonomyFinder;
        }

        /// <summary>
        /// The gate runs before any tag lookup; when the anchor has no tags or its first tag is not
        /// found, the call does nothing.
        /// </summary>
        public void UpdateScalesForTagAnchor(ITagAnchor tagAnchor)
        {
            Ensure.That(tagAnchor, "tagAnchor").IsNotNull();

            if (!this.IsScalesUpdateRequired(tagAnchor.Data))
            {
                return;
            }

            var document = _currentDocumentService.CurrentDocument;
            // Any() guards First(), which would throw on an empty sequence, and only the first tag
            // is used.
            var tag = tagAnchor.Tags.Any() ? document.XbrlTags.TryFind(tagAnchor.Tags.First()) : null;
            if (tag != null)
            {
                // The type name passed on comes from the tag, not from the data object.
                this.UpdateScalesForFixedFormatTagAnchor(tagAnchor, tag.XbrlTypeName, this._documentTaxonomyFinder.GetTaxonomy(document));
            }
        }

        /// <summary>
        /// The caller supplies the type name and taxonomy, so no tag lookup happens here.
        /// </summary>
        public void UpdateScalesForTagAnchor(ITagAnchor tagAnchor, string taxonomyNodeType, ApplicationTaxonomy taxonomy)
        {
            Ensure.That(tagAnchor, "tagAnchor").IsNotNull();

            if (this.IsScalesUpdateRequired(tagAnchor.Data))
            {
                this.UpdateScalesForFixedFormatTagAnchor(tagAnchor, taxonomyNodeType, taxonomy);
            }
        }

        /// <summary>
        /// An empty conditionalValue is allowed and goes to the service as the table code.
        /// </summary>
        public void UpdateScalesForDataObject(IGenericDataObject dataObject, string taxonomyNodeType, ApplicationTaxonomy taxonomy, string conditionalValue, IEnumerable<CellCode> cellCodes)
        {
            Ensure.That(dataObject, "dataObject").IsNotNull();
            Ensure.That(conditionalValue, "conditionalValue").IsNotNull();

            if (!this.IsScalesUpdateRequired(dataObject))
            {
                return;
            }

            this._dataObjectScalesService.UpdateMonetaryDataObjectScales(dataObject, taxonomyNodeType, taxonomy, conditionalValue, cellCodes);
        }

        private bool IsScalesUpdateRequired(IGenericDataObject dataObject)
        {
            // A missing current document counts as non-DPM, so nothing is updated. Empty values
            // are skipped as well.
            return (_currentDocumentService.CurrentDocument?.IsDPMDocument ?? false) && !IsEmptyDataObject(dataObject) && IsMonetaryDataObject(dataObject);
        }

        /// <summary>
        /// Only null or "" counts as empty; a value of " " still goes through.
        /// </summary>
        private static bool IsEmptyDataObject(IGenericDataObject dataObject)
        {
            return string.IsNullOrEmpty(dataObject.Value);
        }

        private bool IsMonetaryDataObject(IGenericDataObject dataObject)
        {
            // This check uses the object's own Type and the current document's taxonomy, not a
            // taxonomy passed by the caller; because of &&, it is not reached for non-DPM
            // documents or empty values.
            return _validationService.GetNumericType(dataObject.Type, _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument)) == NumericTypeEnum.Monetary;
        }

        private void UpdateScalesForFixedFormatTagAnchor(ITagAnchor tagAnchor, string taxonomyNodeType, ApplicationTaxonomy taxonomy)
        {
            var (tableCode, cellCodes) = this.GetTableCodeWithCellCodes(tagAnchor);
            this._dataObjectScalesService.UpdateMonetaryDataObjectScales(tagAnchor.Data, taxonomyNodeType, taxonomy, tableCode, cellCodes);
        }

        /// <summary>
        /// Assumes the anchor sits in a table cell whose table reference can be found; otherwise
        /// this throws a null dereference.
        /// </summary>
        private (string tableCode, IEnumerable<CellCode> cellCodes) GetTableCodeWithCellCodes(ITagAnchor tagAnchor)
        {
            var document = _currentDocumentService.CurrentDocument;
            // The cell is found by the anchor's Id, and its table reference then supplies the
            // table code.
            var cell = document.TableCells.GetCellByAnchorRef(tagAnchor.Id);
            return (document.TableReferences.TryFindById(cell.TableReferenceId).TableCode, cell.CellCodes);
        }
    }
}
