/*
 * Represents one member in a dimension's domain tree, with children, selection, default and
 * extension flags, and display settings for search and highlight. Expansion, clearing, cloning,
 * merging and equality all recurse through Children, so each applies to the member's whole
 * subtree. IsSelected raises a change only when its value actually changes. The owning
 * DimensionNode listens for that notification to keep a single selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace TaxonomyData
{
    public class DomainMemberNode : DefinitionNode, IDomainMemberNode, IEquatable<IDomainMemberNode>, ICloneable, IEquatable<DomainMemberNode>
    {
        private bool _isSelected;
        int _glowSize;

        public string LabelAndTechnicalName
        {
            get
            {
                return string.IsNullOrEmpty(Name) ? DisplayLabel : DisplayLabel + "\n(" + Name + ")";
            }
        }

        public string DimensionId { get; set; }
        public ObservableCollection<IDomainMemberNode> Children { get; set; } = new ObservableCollection<IDomainMemberNode>();
        public bool IsDefault { get; set; }
        public bool IsExtension { get; set; }
        /// <summary>
        /// This is true if any descendant at any depth is an extension; this node's own IsExtension
        /// is not counted.
        /// </summary>
        public bool HasExtensionChildren => Children.Any(ch => ch.HasExtensionChildren || ch.IsExtension);

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Returning early on an unchanged value means ClearSelection on already-unselected
                // members fires no handlers.
                if (_isSelected == value) return;
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Deselects this member and every descendant except selectedMember. The comparison is by
        /// reference, so an equal but distinct copy is still cleared.
        /// </summary>
        public void ClearSelection(IDomainMemberNode selectedMember)
        {
            if (!ReferenceEquals(this, selectedMember)) IsSelected = false;
            foreach (var child in Children)
            {
                child.ClearSelection(selectedMember);
            }
        }


        /// <summary>
        /// A shallow clone returns the member with no children, while a deep clone clones each
        /// child through its object Clone. Selection state is copied, but LabelInEnglish, expansion
        /// and highlight settings start at their defaults.
        /// </summary>
        public DomainMemberNode Clone(bool shouldDeepClone)
        {
            var memberNode = new DomainMemberNode
            {
                DisplayLabel = DisplayLabel,
                Id = Id,
                IsAbstract = IsAbstract,
                IsUsable = IsUsable,
                Name = Name,
                Order = Order,
                DimensionId = DimensionId,
                IsSelected = IsSelected,
                IsDefault = IsDefault,
                IsExtension = IsExtension
            };

            if (shouldDeepClone)
            {
                foreach (var memberNodeChild in Children)
                {
                    memberNode.Children.Add((IDomainMemberNode)memberNodeChild.Clone());
                }
            }

            return memberNode;
        }

        /// <summary>
        /// Defaults to a deep clone, which DimensionNode.Clone uses for each of its domains.
        /// </summary>
        public object Clone()
        {
            return Clone(true);
        }

        private double _searchOpacity = 1;

        public double SearchOpacity
        {
            get => _searchOpacity;
            set
            {
                _searchOpacity = value;
                OnPropertyChanged(nameof(SearchOpacity));
            }
        }

        private Color _glowColor = Colors.Transparent;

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

        public void ExpandAll()
        {
            IsExpanded = true;
            foreach (var domainMemberNode in Children)
            {
                domainMemberNode.ExpandAll();
            }
        }

        public void CollapseAll()
        {
            IsExpanded = false;
            foreach (var domainMemberNode in Children)
            {
                domainMemberNode.CollapseAll();
            }
        }

        /// <summary>
        /// Unlike the interface overload, this one also requires an equal DimensionId. Both ignore
        /// labels, names, order, selection and IsExtension.
        /// </summary>
        public bool Equals(DomainMemberNode other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (Id != other.Id ||
                DimensionId != other.DimensionId ||
                IsDefault != other.IsDefault ||
                Children.Count != other.Children.Count) return false;

            return CheckChildrenEquality(other);
        }

        public bool Equals(IDomainMemberNode other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (Id != other.Id || IsDefault != other.IsDefault || Children.Count != other.Children.Count) return false;

            return CheckChildrenEquality(other);
        }

        /// <summary>
        /// Children of other whose Id matches an existing child are merged recursively. The rest
        /// are added by reference, so they then belong to both trees.
        /// </summary>
        public void MergeWith(IDomainMemberNode other)
        {
            foreach (var othersChild in other.Children)
            {
                var matchingChild = Children.FirstOrDefault(d => d.Id == othersChild.Id);
                if (matchingChild != null)
                {
                    matchingChild.MergeWith(othersChild);
                }
                else
                {
                    Children.Add(othersChild);
                }
            }
        }

        /// <summary>
        /// The caller has already checked that the counts match. Each child then needs a same-Id
        /// counterpart in other that equals it, so child order does not matter.
        /// </summary>
        private bool CheckChildrenEquality(IDomainMemberNode other)
        {
            foreach (var domain in Children)
            {
                if (!other.Children.Where(dom => dom.Id == domain.Id).Any(d => d.Equals(domain))) return false;
            }
            return true;
        }
    }
}
