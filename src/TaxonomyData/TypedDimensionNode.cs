/*
 * Typed dimension node whose domain members sit in Domains and whose State reflects which member
 * is selected. After StartDomainMemberChangesTracking, selecting one member clears the others and
 * raises a State change; before that call, selections are not coordinated. Equality and hashing
 * both rest on the ToString key. Clone copies each member and resumes tracking if the source was
 * tracking.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Extensions;

namespace TaxonomyData
{
    public class TypedDimensionNode : DefinitionNode, IDimensionNode, IEquatable<TypedDimensionNode>, ICloneable
    {
        private ObservableCollection<IDomainMemberNode> _domains;
        private double _searchOpacity;
        private int _glowSize;
        private Color _glowColor;
        /// <summary>
        /// Set once tracking starts; it stops duplicate subscriptions and tells Clone whether to
        /// track the copy.
        /// </summary>
        private bool _areChangesTracked;
        public bool IsExtension { get; set; }
        /// <summary>
        /// For example, label 'Region' and name 'reg' give 'Region', a newline, then '(reg)'; a
        /// null or empty Name gives just the label.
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
        public ObservableCollection<IDomainMemberNode> Domains
        {
            get => _domains;
            set
            {
                _domains = value;
                OnPropertyChanged(nameof(Domains));
            }
        }

        /// <summary>
        /// Recomputed on every read; item_PropertyChanged raises a change for it after a selection.
        /// </summary>
        public DimensionState State => GetDimensionState(this);
        /// <summary>
        /// Raises PropertyChanged on each assignment, with no check for an unchanged value;
        /// GlowSize and GlowColor behave the same way.
        /// </summary>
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
        /// Typed dimension member are assignable
        /// </summary>
        public bool IsTypedDimension => true;

        /// <summary>
        /// Extension members treated like every member, by definition
        /// </summary>
        public bool HasExtensionChildren => false;

        /// <summary>
        /// Starts opaque and unhighlighted, with an empty Domains collection that ToString and
        /// Clone read.
        /// </summary>
        public TypedDimensionNode()
        {
            SearchOpacity = 1;
            GlowColor = Colors.Transparent;
            GlowSize = 0;

            Domains = new ObservableCollection<IDomainMemberNode>();
        }

        /// <summary>
        /// Handles only Add actions, giving each new member the IsSelected handler. Items are cast
        /// to TypedDomainMemberNode, so any other member type throws InvalidCastException.
        /// </summary>
        void Domains_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                    PropertyChangedEventManager.AddHandler((TypedDomainMemberNode) item, item_PropertyChanged, nameof(TypedDomainMemberNode.IsSelected));
            }
        }

        /// <summary>
        /// A deselection returns early, so the ClearSelection calls below do not loop back into
        /// this logic. A selection clears every other top-level member and then notifies State.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var selectedDomain = sender as TypedDomainMemberNode;

            if (selectedDomain == null) return;
            if (!selectedDomain.IsSelected) return;

            foreach (var domain in Domains)
            {
                domain.ClearSelection(selectedDomain);
            }

            OnPropertyChanged(nameof(State)); //Show updated dimension state
        }

        /// <summary>
        /// A selected member with IsDefault true gives DefaultComplete, and one with IsDefault
        /// false gives ExplicitComplete. No selection, or an empty Domains, gives Incomplete.
        /// </summary>
        private DimensionState GetDimensionState(TypedDimensionNode node)
        {
            var selectedNode = GetSelectedNode(node.Domains);

            if (selectedNode != null)
            {
                //Simple domain membership
                return selectedNode.IsDefault ? DimensionState.DefaultComplete : DimensionState.ExplicitComplete;
            }
            return DimensionState.Incomplete;
        }

        /// <summary>
        /// Returns the first selected member in order, or null if none is selected; members'
        /// Children are not scanned.
        /// </summary>
        private IDomainMemberNode GetSelectedNode(IEnumerable<IDomainMemberNode> list)
        {
            IDomainMemberNode result = null;
            foreach (var n in list)
            {
                if (n.IsSelected)
                {
                    result = n;
                }
                if (result != null) break;
            }

            return result;
        }

        /// <summary>
        /// Clones each member, so the selection carries over but no member object is shared with
        /// the source. Domains must hold only TypedDomainMemberNode for the Cast to succeed.
        /// </summary>
        public object Clone()
        {
            var newToReturn = new TypedDimensionNode
            {
                DisplayLabel = DisplayLabel,
                Id = Id,
                IsAbstract = IsAbstract,
                IsUsable = IsUsable,
                Name = Name,
                Order = Order,
                IsExtension = IsExtension
            };

            foreach (var domainNode in Domains.Cast<TypedDomainMemberNode>())
            {
                newToReturn.Domains.Add((TypedDomainMemberNode) domainNode.Clone());
            }

            if (_areChangesTracked)
            {
                newToReturn.StartDomainMemberChangesTracking();
            }

            return newToReturn;
        }

        /// <summary>
        /// Two nodes are equal when their ToString keys match, so only Id, DisplayLabel, Name and
        /// the first member count.
        /// </summary>
        public bool Equals(TypedDimensionNode other)
        {
            if (other == null) return false;

            return ToString() == other.ToString();
        }

        public override bool Equals(object obj)
        {
            var value = obj as TypedDimensionNode;

            if (value == null) return false;

            return Equals(value);
        }

        /// <summary>
        /// Hashes the same key that Equals compares, so equal nodes hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// For example, Id 'd1', label 'Region', name 'reg' and a first member key of 'm1North'
        /// give 'd1Regionreg::m1North'.
        /// </summary>
        public override string ToString()
        {
            return Id + DisplayLabel + Name + "::" +
                   (Domains.Count > 0 ? Domains[0].ToString() : string.Empty);
        }

        /// <summary>
        /// Expand node and all children
        /// </summary>
        public void ExpandAll()
        {
            IsExpanded = true;

            foreach (var d in Domains)
            {
                d.ExpandAll();
            }
        }

        /// <summary>
        /// Collapse node and all children
        /// </summary>
        public void CollapseAll()
        {
            IsExpanded = false;
            foreach (var d in Domains)
            {
                d.CollapseAll();
            }
        }

        /// <summary>
        /// Calling this more than once has no further effect. Existing TypedDomainMemberNode
        /// members get a weak IsSelected handler, and members of other types are skipped. A weak
        /// CollectionChanged handler covers later additions, so these subscriptions do not keep
        /// this node alive.
        /// </summary>
        public void StartDomainMemberChangesTracking()
        {
            if (_areChangesTracked) return;

            foreach (var domain in _domains.OfType<TypedDomainMemberNode>())
            {
                PropertyChangedEventManager.AddHandler(domain, item_PropertyChanged, nameof(TypedDomainMemberNode.IsSelected));
            }

            WeakEventManager<ObservableCollection<IDomainMemberNode>, NotifyCollectionChangedEventArgs>.AddHandler(Domains, "CollectionChanged", Domains_CollectionChanged);

            _areChangesTracked = true;
        }

        /// <summary>
        /// Function void as TypedDimensionNode's have no children
        /// </summary>
        /// <param name="other"></param>
        public void MergeWith(IDimensionNode other)
        {
        }

        /// <summary>
        /// Compares ToString keys, so a node of any IDimensionNode type with the same key string
        /// counts as equal.
        /// </summary>
        public bool Equals(IDimensionNode other)
        {
            return other != null && ToString() == other.ToString();
        }
    }
}
