using System.Collections.Generic;

using TaxonomyData;

namespace Controls.TableEditor.Interfaces
{
    /// <summary>
    /// Can be implemented by an editor to inform GalveRia (in case it also
    /// implements IGalveRiaTaggingControl) that it supports tagging.
    /// </summary>
    public interface IApplyTag
    {
        /// <summary>
        /// Takes the currently selected taxonomy member and applies it to the currently selected
        /// range of cells.
        /// </summary>
        void ApplyTagToSelection();

        /// <summary>
        /// Applies the specified tag to the cells specified in anchorIds.
        /// </summary>
        void ApplyTag(TaxonomyNodeBase taxonomyNode, IEnumerable<string> anchorIds, bool updateValue);
    }
}
