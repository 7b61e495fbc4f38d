using System.Collections.Generic;

using TaxonomyData;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents a service to update the monetary data objects' scales
    /// </summary>
    public interface IMonetaryDataObjectScalesUpdater
    {
        /// <summary>
        /// Updates the scales for relevant data objects of current tag anchor instance
        /// </summary>
        /// <param name="tagAnchor"></param>
        void UpdateScalesForTagAnchor(ITagAnchor tagAnchor);

        /// <summary>
        /// Updates the scales for relevant data objects of the tag anchor instance
        /// </summary>
        /// <param name="tagAnchor"></param>
        /// <param name="taxonomyNodeType"></param>
        /// <param name="taxonomy"></param>
        void UpdateScalesForTagAnchor(ITagAnchor tagAnchor, string taxonomyNodeType, ApplicationTaxonomy taxonomy);

        /// <summary>
        /// Updates a single data object's scales; conditionalValue and cellCodes narrow which scale
        /// applies.
        /// </summary>
        void UpdateScalesForDataObject(IGenericDataObject dataObject, string taxonomyNodeType, ApplicationTaxonomy taxonomy, string conditionalValue, IEnumerable<CellCode> cellCodes);
    }
}
