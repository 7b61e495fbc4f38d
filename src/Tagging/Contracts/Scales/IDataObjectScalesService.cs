/*
 * Declares the contract for choosing and applying scales to data objects. It lists destination
 * scales, optionally narrowed by a taxonomy selector item, and source data scales, and gives a
 * default for each. It also resolves or updates a data object's scale. The JetBrains annotations
 * tell callers which inputs and results must not be null.
 */
namespace Tagging.Contracts.Scales
{
    using System.Collections.Generic;

    using Data;
    using JetBrains.Annotations;

    public interface IDataObjectScalesService
    {
        [NotNull]
        [ItemNotNull]
        IEnumerable<IScale> GetDestinationScales();

        [NotNull]
        [ItemNotNull]
        IEnumerable<IScale> GetDestinationScales([NotNull] TaxonomySelectorItem taxonomy);

        [NotNull]
        [ItemNotNull]
        IEnumerable<IScale> GetSourceDataScales();

        [NotNull]
        IScale GetDefaultDestinationScale();

        [NotNull]
        IScale GetDefaultSourceDataScale();

        void UpdateDataObjectScaleByAdaptorType(
            [NotNull] IGenericDataObject dataObject,
            [NotNull] ITagAnchor tagAnchor);

        /// <summary>
        /// Unlike the other lookups, this can return null, so callers must handle the case where no
        /// scale fits the numeric type and XBRL type.
        /// </summary>
        [CanBeNull]
        IScale GetScaleByValueType([NotNull] IRatDocument document, NumericTypeEnum numericType, [NotNull] string xbrlType);

        void UpdateMonetaryDataObjectScales(
            IGenericDataObject dataObject,
            string taxonomyNodeType,
            Data.ApplicationTaxonomy taxonomy,
            string conditionalValue,
            IEnumerable<CellCode> cellCodes);
    }
}
