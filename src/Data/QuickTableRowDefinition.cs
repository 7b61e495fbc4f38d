using System;
using System.Collections.ObjectModel;

using Common.Extensions;

using Data.Interfaces;

using TaxonomyData;

namespace Data
{
    /// <summary>
    /// Class to store the definition of a Quick Table row. Can be used by the rendering method to apply
    /// a requested style to a Quick Table row
    /// </summary>
    public class QuickTableRowDefinition : ICloneable
    {
        /// <summary>
        /// Starts with the default row style and empty filter collections, so callers can add
        /// dimensions or hypercubes without a null check.
        /// </summary>
        public QuickTableRowDefinition()
        {
            this.RowStyle = QuickTableRowStyle.Default;
            this.SelectedDimensions = new ObservableCollection<BaseDomainMemberReference>();
            this.SelectedHypercubes = new ObservableCollection<HypercubeNode>();
        }

        /// <summary>
        /// The tag on which a requested style operation will be applied. Essentially corresponds
        /// to a row in a table
        /// </summary>
        public TaxonomyNode SelectedTag { get; set; }

        /// <summary>
        /// The type of style to apply to the selected row
        /// </summary>
        public QuickTableRowStyle RowStyle { get; set; }

        /// <summary>
        /// A collection of dimensions that may be sued to narrow down the search
        /// </summary>
        public ObservableCollection<BaseDomainMemberReference> SelectedDimensions { get; private set; }

        /// <summary>
        /// A collection of hypercubes which may be used to narrow down the search
        /// </summary>
        public ObservableCollection<HypercubeNode> SelectedHypercubes { get; private set; }

        /// <summary>
        /// Gets or sets the taxonomy identifier.
        /// </summary>
        /// <value>The taxonomy identifier.</value>
        public ITaxonomyIdentifier TaxonomyId { get; set; }

        /// <summary>
        /// Reference of the select taxonomy
        /// </summary>
        public string SchemaReference { get; set; }

        /// <summary>
        /// package name of the select taxonomy
        /// </summary>
        public string SchemaName { get; set; }

        /// <summary>
        ///   Makes a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public object Clone()
        {
            // TaxonomyId, SchemaReference and SchemaName are not copied, so the clone has them
            // null. SelectedTag must be non-null here, or the Clone call on it throws.
            var newRow = new QuickTableRowDefinition()
            {
                SelectedTag = this.SelectedTag.Clone(),
                RowStyle = this.RowStyle,
                SelectedDimensions = new ObservableCollection<BaseDomainMemberReference>(this.SelectedDimensions.Clone()),
                SelectedHypercubes = new ObservableCollection<HypercubeNode>(this.SelectedHypercubes.Clone())
            };

            // The filter collections are new instances built from cloned contents, so changes to
            // the copy's lists do not reach the source row.
            return newRow;
        }
    }
}
