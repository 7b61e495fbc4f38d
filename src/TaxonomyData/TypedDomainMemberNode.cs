/*
 * Leaf member of a typed dimension's domain. It carries the IsSelected and IsDefault flags that
 * TypedDimensionNode reads, and treats child-related operations as no-ops. Equality and ToString
 * use Id, DisplayLabel and Name joined together.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace TaxonomyData
{
    public class TypedDomainMemberNode:DefinitionNode, IDomainMemberNode
    {
        private bool _isSelected;
        private int _glowSize;
        private double _searchOpacity = 1;
        private Color _glowColor = Colors.Transparent;

        /// <summary>
        /// Starts empty, and Clone gives the copy a new empty collection.
        /// </summary>
        public ObservableCollection<IDomainMemberNode> Children { get; set; } = new ObservableCollection<IDomainMemberNode>();

        /// <summary>
        /// Returns the label with the name in parentheses on a new line, or the label alone when
        /// Name is null or empty.
        /// </summary>
        public string LabelAndTechnicalName
        {
            get
            {
                if (!string.IsNullOrEmpty(Name))
                {
                    return DisplayLabel + "\n" + "(" + Name + ")";
                }
                return DisplayLabel;
            }
        }

        public string Type { get; set; }
        public string DimensionId { get; set; }
        public bool IsDefault { get; set; }
        public bool IsExtension => false;

        /// <summary>
        /// No concept exists for this so function void
        /// </summary>
        public bool HasExtensionChildren => false;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged;
        /// TypedDimensionNode listens for this property name to clear the other members.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public double SearchOpacity
        {
            get => _searchOpacity;
            set
            {
                _searchOpacity = value;
                OnPropertyChanged(nameof(SearchOpacity));
            }
        }
        public int GlowSize
        {
            get => _glowSize;
            set
            {
                _glowSize = value;
                OnPropertyChanged(nameof(GlowSize));
            }
        }
        public Color GlowColor
        {
            get => _glowColor;
            set
            {
                _glowColor = value;
                OnPropertyChanged(nameof(GlowColor));
            }
        }

        /// <summary>
        /// Deselects this member unless it is the very instance just selected; the comparison is by
        /// reference.
        /// </summary>
        public void ClearSelection(IDomainMemberNode selectedMember)
        {
            if (this == selectedMember) return;
            IsSelected = false;
        }

        /// <summary>
        /// Copies the scalar fields, including IsSelected and IsDefault, so a cloned dimension
        /// keeps the same State; the copy's Children starts empty.
        /// </summary>
        public object Clone()
        {
            return new TypedDomainMemberNode
            {
                Type = Type,
                DisplayLabel = DisplayLabel,
                Id = Id,
                IsAbstract = IsAbstract,
                IsUsable = IsUsable,
                Name = Name,
                Order = Order,
                DimensionId = DimensionId,
                IsSelected = IsSelected,
                IsDefault = IsDefault
            };
        }

        public void CopyExtensionDomains(IDomainMemberNode domainToCopy)
        {
            //do not do anything as node has no children
        }

        /// <summary>
        /// Only this node's flag changes, because the member is handled as a leaf.
        /// </summary>
        public void ExpandAll()
        {
            IsExpanded = true;
        }

        public void CollapseAll()
        {
            IsExpanded = false;
        }

        /// <summary>
        /// For example, Id 'm1', label 'North' and name 'n' give 'm1Northn'; null parts add
        /// nothing.
        /// </summary>
        public override string ToString()
        {
            return Id + DisplayLabel + Name;
        }

        /// <summary>
        /// True when the other member's ToString matches, whatever its concrete type.
        /// </summary>
        public bool Equals(IDomainMemberNode other)
        {
            return other != null && ToString() == other.ToString();
        }

        /// <summary>
        /// Unused function as typed dimension node 
        /// </summary>
        /// <param name="other"></param>
        public void MergeWith(IDomainMemberNode other)
        {
            
        }
    }
}
