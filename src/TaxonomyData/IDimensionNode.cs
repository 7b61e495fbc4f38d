/*
 * Contract for a dimension node that raises property-change notifications, supports cloning and
 * equality, and exposes its root domain members as an observable collection.
 * GetAllDimensionDomains flattens those roots into one sequence.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TaxonomyData
{
    public interface IDimensionNode : INotifyPropertyChanged, ICloneable, IEquatable<IDimensionNode>
    {
        DimensionState State { get; }

        string Name { get; set; }

        string Id { get; set; }

        bool IsTypedDimension { get; }

        bool HasExtensionChildren { get; }

        bool IsExtension { get; set; }

        string DisplayLabel { get; set; }

        ObservableCollection<IDomainMemberNode> Domains { get; }

        void ExpandAll();

        void CollapseAll();

        void StartDomainMemberChangesTracking();

        void MergeWith(IDimensionNode other);
    }
}
