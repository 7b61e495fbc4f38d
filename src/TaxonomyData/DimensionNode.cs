/*
 * Models an explicit dimension as a tree of domain members and derives its completion state from
 * which member, if any, is selected. After StartDomainMemberChangesTracking, weak handlers watch
 * every member's IsSelected and every Children collection. Selecting one member clears all the
 * others, so at most one stays selected, and each selection change raises State. Clone, Equals and
 * MergeWith walk the member trees recursively. FindDomainMemberById checks each level before
 * descending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace TaxonomyData
{
    public class DimensionNode : DefinitionNode, IDimensionNode, ICloneable, IEquatable<IDimensionNode>, IEquatable<DimensionNode>
    {
        /// <summary>
        /// Domains is created empty here and has only a getter, so the collection that tracking
        /// hooks is never swapped out.
        /// </summary>
        public DimensionNode()
        {
            SearchOpacity = 1;
            GlowColor = Colors.Transparent;
            GlowSize = 0;
            Domains = new ObservableCollection<IDomainMemberNode>();
        }

        /// <summary>
        /// This handler is attached to Domains and to every member's Children collection, so
        /// additions at any depth arrive here and get their whole subtree hooked.
        /// </summary>
        private void Domains_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled; removed members keep any handlers already attached to
            // them.
            if (e.Action != NotifyCollectionChangedAction.Add) return;

            AddHandlers(e.NewItems.OfType<IDomainMemberNode>());
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var sendingNode = sender as IDomainMemberNode;
            if (sendingNode == null) return;

            // Only a member turning selected triggers clearing. The false values this writes to
            // other members re-enter this handler but skip this branch.
            if (sendingNode.IsSelected)
            {
                foreach (var domainMember in Domains)
                {
                    domainMember.ClearSelection(sendingNode);
                }
            }

            // State is computed on each read, so it is raised on every flip, true or false, to let
            // bindings re-read it.
            OnPropertyChanged("State");
        }

        private void AddHandlers(IEnumerable<IDomainMemberNode> collection)
        {
            // An explicit stack walks the whole subtree without recursion. Each node gets a weak
            // IsSelected handler and a weak handler on its Children collection.
            var elements = new Stack<IDomainMemberNode>(collection);
            while (elements.Count > 0)
            {
                var elem = elements.Pop();
                PropertyChangedEventManager.AddHandler(elem, item_PropertyChanged, "IsSelected");
                WeakEventManager<ObservableCollection<IDomainMemberNode>, NotifyCollectionChangedEventArgs>.AddHandler(elem.Children, "CollectionChanged", Domains_CollectionChanged);
                foreach (var child in elem.Children)
                {
                    elements.Push(child);
                }
            }
        }

        public string DimensionDefaultMemberId { get; set; }
        public ObservableCollection<IDomainMemberNode> Domains { get; }

        public string LabelAndTechnicalName
        {
            get
            {
                // For example, DisplayLabel "Country" with Name "dim:Country" gives
                // "Country\n(dim:Country)", while an empty Name gives just "Country".
                return string.IsNullOrEmpty(Name) ? DisplayLabel : DisplayLabel + "\n(" + Name + ")";
            }
        }

        public bool IsTypedDimension => false;

        /// <summary>
        /// For DomainMemberNode children this looks at every depth, because each member's
        /// HasExtensionChildren recurses into its own children.
        /// </summary>
        public bool HasExtensionChildren => Domains.Any(dom => dom.HasExtensionChildren || dom.IsExtension);
        public bool IsExtension { get; set; }

        /// <summary>
        /// State is not cached; item_PropertyChanged announces when it may have changed.
        /// </summary>
        public DimensionState State => GetDimensionState(this);
        private double _searchOpacity;

        public double SearchOpacity
        {
            get => _searchOpacity;
            set
            {
                _searchOpacity = value;
                OnPropertyChanged(nameof(SearchOpacity));
            }
        }

        private int _glowSize;

        public int GlowSize
        {
            get => _glowSize;
            set
            {
                _glowSize = value;
                OnPropertyChanged(nameof(GlowSize));
            }
        }

        private Color _glowColor;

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
        /// A selected default member gives DefaultComplete, any other selected member gives
        /// ExplicitComplete, and no selection anywhere gives Incomplete.
        /// </summary>
        private DimensionState GetDimensionState(DimensionNode node)
        {
            var selectedNode = GetSelectedNode(node.Domains);

            if (selectedNode != null)
            {
                return selectedNode.IsDefault ? DimensionState.DefaultComplete : DimensionState.ExplicitComplete;
            }

            return DimensionState.Incomplete;
        }

        private IDomainMemberNode GetSelectedNode(IEnumerable<IDomainMemberNode> list)
        {
            // The query is lazy and depth-first: it descends into a node's children only when that
            // node isn't selected, and stops at the first non-null result.
            return list.Select(node => (node.IsSelected) ? node : GetSelectedNode(node.Children)).FirstOrDefault(returnValue => returnValue != null);
        }

        /// <summary>
        /// LabelInEnglish, IsExpanded, SearchOpacity and glow settings are not copied, so the clone
        /// starts with the constructor's defaults for these.
        /// </summary>
        public object Clone()
        {
            var dimensionNode = new DimensionNode
            {
                DimensionDefaultMemberId = DimensionDefaultMemberId,
                DisplayLabel = DisplayLabel,
                Id = Id,
                IsAbstract = IsAbstract,
                IsUsable = IsUsable,
                Name = Name,
                Order = Order,
                IsExtension = IsExtension
            };

            // Every member of Domains must be a DomainMemberNode, because Cast throws otherwise.
            // Each member is deep-cloned through its object Clone.
            foreach (var domain in Domains.Cast<DomainMemberNode>())
            {
                dimensionNode.Domains.Add((IDomainMemberNode)domain.Clone());
            }
            // The clone gets its own handlers only when the source was tracking, so tracking state
            // carries over to the copy.
            if (_areChangesTracked) dimensionNode.StartDomainMemberChangesTracking();
            return dimensionNode;
        }

        /// <summary>
        /// Delegates to the interface overload so that both overloads share one comparison.
        /// </summary>
        public bool Equals(DimensionNode other)
        {
            return Equals((IDimensionNode)other);
        }

        public bool Equals(IDimensionNode other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Labels, names, order and selection are ignored. Only Id, member count and
            // IsExtension are compared here, then the member trees.
            if (Id != other.Id || Domains.Count != other.Domains.Count ||
                IsExtension != other.IsExtension) return false;

            foreach (var domain in Domains)
            {
                // Each of this node's members needs a same-Id member in other that equals it, so
                // member order does not matter.
                if (!other.Domains.Where(dom => dom.Id == domain.Id).Any(d => d.Equals(domain))) return false;
            }
            return true;
        }

        public void ExpandAll()
        {
            IsExpanded = true;
            foreach (var domainMember in Domains)
            {
                domainMember.ExpandAll();
            }
        }

        public void CollapseAll()
        {
            IsExpanded = false;
            foreach (var domainMember in Domains)
            {
                domainMember.CollapseAll();
            }
        }

        private bool _areChangesTracked = false;
        public void StartDomainMemberChangesTracking()
        {
            // The flag stops a second call from attaching duplicate handlers.
            if (_areChangesTracked) return;
            AddHandlers(Domains);
            CollectionChangedEventManager.AddHandler(Domains, Domains_CollectionChanged);
            _areChangesTracked = true;
        }

        /// <summary>
        /// Members of other whose Id already exists here are merged recursively, one level at a
        /// time.
        /// </summary>
        public void MergeWith(IDimensionNode other)
        {
            foreach (var othersDomain in other.Domains)
            {
                var matchingChild = Domains.FirstOrDefault(d => d.Id == othersDomain.Id);
                if (matchingChild != null)
                {
                    matchingChild.MergeWith(othersDomain);
                }
                else
                {
                    // The member is added by reference, not copied, so the same object then sits
                    // in both trees. If tracking is on, this add fires Domains_CollectionChanged
                    // and hooks the new subtree.
                    Domains.Add(othersDomain);
                }
            }
        }

        public IDomainMemberNode FindDomainMemberById(string domainId)
        {
            return FindDomainMemberByIdInternal(domainId, Domains);
        }

        /// <summary>
        /// Checks the current level first, keeping the last match if Ids repeat. It then recurses
        /// into each member's Children in order and stops at the first hit. The result is null when
        /// nothing matches.
        /// </summary>
        private IDomainMemberNode FindDomainMemberByIdInternal(string domainId, IEnumerable<IDomainMemberNode> collection)
        {
            IDomainMemberNode foundDomain = null;
            // The collection is materialised once because it is enumerated twice below.
            var list = collection as IList<IDomainMemberNode> ?? collection.ToList();
            foreach (var domain in list.Where(domain => domain.Id == domainId))
            {
                foundDomain = domain;
            }
            if (foundDomain != null) return foundDomain;
            foreach (var childDomain in list)
            {
                if (foundDomain != null) break;
                foundDomain = FindDomainMemberByIdInternal(domainId, childDomain.Children);
            }

            return foundDomain;
        }
    }
}
