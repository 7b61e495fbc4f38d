/*
 * Contract for a taxonomy view model. It raises events to add, edit or delete typed domains, and
 * tracks the selected taxonomy node and dimension node. It also exposes the current taxonomy, its
 * identifier and its schema names, and can refresh the hypercubes it displays.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Data;
using Data.Interfaces;
using TaxonomyData;

namespace GalveRia.Interfaces
{
    public interface ITaxonomyViewModel
    {
        bool IsTaxonomyExtensionSupported { get; }

        event EventHandler<TypedDomainEventArgs> AddTypedDomain;
        event EventHandler<TypedDomainEventArgs> EditTypedDomain;
        event EventHandler<TypedDomainEventArgs> DeleteTypedDomain;
        TaxonomyNode SelectedNode { get; set; }
        /// <summary>
        /// Typed as object, so callers must cast it to the node type they expect.
        /// </summary>
        object SelectedDimensionNode { get; }

        ObservableCollection<HypercubeNode> SelectedTagsHypercubes { get; }

        ITaxonomyIdentifier TaxonomyId { get; }

        ApplicationTaxonomy CurrentTaxonomy { get; }

        string SchemaReference { get; }
        NameValueCollection TaxonomySchemaNames { get; }

        void RaisePresentationChanged();
        void RefreshDisplayedHypercubes();
        void RefreshDisplayedHypercubesStoringTheirSelection();
    }
}
