/*
 * Contract for a domain member node. Each node exposes observable Children of the same type, so a
 * domain forms a recursive tree that GetAllDomains walks. Each node also carries a name, id and
 * display label, and flags for default, extension, selection and usability.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TaxonomyData
{
    public interface IDomainMemberNode : IEquatable<IDomainMemberNode>, ICloneable, INotifyPropertyChanged
    {
        string Name { get; set; }

        void ClearSelection(IDomainMemberNode selectedMember);

        bool IsDefault { get; set; }

        bool IsExtension { get; }

        bool HasExtensionChildren { get; }

        bool IsSelected { get; set; }

        string DisplayLabel { get; set; }

        string Id { get; set; }

        bool IsUsable { get; set; }

        ObservableCollection<IDomainMemberNode> Children { get; set; }

        void ExpandAll();

        void CollapseAll();

        void MergeWith(IDomainMemberNode other);
    }
}
