using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using Common;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using EnsureThat;
using CommonServiceLocator;
using MoreLinq;
using Prism.Logging;
using SuccincT.Options;
using TaxonomyData.Enums;

namespace Calculations.Contracts.Models
{
    /// <summary>
    ///     <see cref="CalculationNode"/> equality is very basic and it allows different calculation nodes to be 'equal' according
    ///     to equalty contract just for convenience mostly.
    /// </summary>
    public class CalculationNode : TreeNodeViewModel, IIndexable, IEquatable<CalculationNode>
    {
        /// <summary>
        /// Represents an empty instance for light-weight initialization purposes.
        /// </summary>
        public static CalculationNode Empty = new CalculationNode();

        /// <summary>
        /// Gets an id.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>
        /// Gets section id to which this node belongs to.
        /// </summary>
        public string SectionId { get; private set; }

        /// <summary>
        /// Gets or sets the core section code.
        /// </summary>
        public Option<string> CoreSectionCode { get; set; } = Option<string>.None();

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        public decimal Weight
        {
            get => _weight;
            set
            {
                // RollupType is derived from Weight, so a change notification for it is raised
                // only when the weight actually changed.
                if (SetValue(ref _weight, value))
                {
                    OnPropertyChanged(nameof(RollupType));
                }
            }
        }

        /// <summary>
        /// Gets or sets rollup type.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> can only have supported values.</exception>
        public RollupType RollupType
        {
            // Throws for any weight other than 0, 1 or -1, so a binding that reads this on a node
            // with a weight such as 0.5 will fail.
            get => GetRollupType();
            set => Weight = value.GetWeight();
        }

        /// <summary>
        /// Gets rollup types.
        /// </summary>
        public static ObservableCollection<RollupType> RollupTypes { get; } =
            new ObservableCollection<RollupType>(EnumHelper.AsList<RollupType>());

        /// <summary>
        /// Gets or sets value.
        /// </summary>
        public string Value
        {
            get => _value;
            set => SetValue(ref _value, value);
        }

        /// <summary>
        /// Gets or sets label.
        /// </summary>
        public string Label
        {
            get => _label;
            set => SetValue(ref _label, value);
        }

        /// <summary>
        /// Gets or sets a source id.
        /// </summary>
        public string SourceId { get; set; }

        /// <summary>
        /// Gets or sets the source path to node.
        /// </summary>
        public Option<IReadOnlyList<CalculationNode>> SourcePathToNode { get; set; } =
            Option<IReadOnlyList<CalculationNode>>.None();

        /// <summary>
        /// Gets or sets the source rollup type.
        /// </summary>
        public Option<RollupType> SourceRollupType { get; set; } = Option<RollupType>.None();

        /// <summary>
        /// Gets or sets the source order.
        /// </summary>
        public Option<int> SourceOrder { get; set; } = Option<int>.None();

        /// <summary>
        /// Gets or sets the source number, which denotes a position of a calculation node with respect to its parent node.
        /// </summary>
        public Option<int> SourceNumber { get; set; } = Option<int>.None();

        /// <summary>
        /// Gets or sets an order.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Gets child calculation nodes.
        /// </summary>
        public ObservableCollection<CalculationNode> Children { get; }

        /// <summary>
        /// Gets or sets a parent calculation node.
        /// </summary>
        public CalculationNode ParentNode
        {
            get => _parentNode;
            set
            {
                // The parent is assigned first and only logged on a cycle; a circular path is
                // never rejected.
                _parentNode = value;

                // Walks upward from the new parent, so the cost grows with the depth of the tree.
                LogCircularReferenceInPathIfDetected(_parentNode);
            }
        }

        /// <summary>
        /// Used only by Empty, which leaves SectionId, Value, Label and Children null.
        /// </summary>
        private CalculationNode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationNode"/> class.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="value">The value.</param>
        /// <param name="label">The label.</param>
        /// <param name="sourceId">The source id.</param>
        /// <param name="children">The children.</param>
        /// <exception cref="EnsureException">Thrown when any argument is <c>null</c> or blank.</exception>
        public CalculationNode(
            string sectionId,
            decimal weight,
            string value,
            string label,
            string sourceId,
            IEnumerable<CalculationNode> children)
        {
            // Every node must carry a non-blank section id, value, label and source id; children
            // may be empty but not null.
            Ensure.That(sectionId, nameof(sectionId)).IsNotNullOrWhiteSpace();
            Ensure.That(value, nameof(value)).IsNotNullOrWhiteSpace();
            Ensure.That(label, nameof(label)).IsNotNullOrWhiteSpace();
            Ensure.That(children, nameof(children)).IsNotNull();
            Ensure.That(sourceId, nameof(sourceId)).IsNotNullOrWhiteSpace();

            SectionId = sectionId;
            // Set through the property so the weight is stored before RollupType is ever read.
            Weight = weight;
            Value = value;
            Label = label;
            SourceId = sourceId;
            Children = children.InitializeIndexableCollection();
            // The handler is attached after the initial copy, so SetParentNode below is needed to
            // link the constructor children.
            Children.CollectionChanged += OnChildrenChanged;

            // Children passed in get this node as parent, which detaches them logically from any
            // previous parent without removing them from its list.
            SetParentNode(Children);
        }

        /// <summary>
        /// Gets all values, including those from direct children.
        /// </summary>
        public IEnumerable<string> Values => Value.Yield().Concat(Children.Select(c => c.Value));

        /// <summary>
        /// Tries to find a child node.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><see cref="Option{T}"/> of <see cref="CalculationNode"/>.</returns>
        public Option<CalculationNode> TryFindNode(string value)
        {
            // Search is case-insensitive and depth-first, so the first match in pre-order wins
            // when values repeat.
            return GetAllNodesFromSubtree().TryFirst(
                n => string.Equals(value, n.Value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// /// Returns all calculation nodes from this subtree.
        /// </summary>
        /// <returns><see cref="IEnumerable{T}"/> of <see cref="CalculationNode"/>.</returns>
        public IEnumerable<CalculationNode> GetAllNodesFromSubtree()
        {
            return GetAllNodes(this);
        }

        /// <summary>
        /// /// Returns all calculation nodes starting from root to this node.
        /// </summary>
        /// <returns><see cref="IReadOnlyCollection{T}"/> of <see cref="CalculationNode"/>.</returns>
        public IReadOnlyList<CalculationNode> GetPath()
        {
            var calculationNodes = new List<CalculationNode>();
            // The walk ends at a node with no parent; section top-level nodes have a null parent.
            for (var cn = this; cn != null; cn = cn.ParentNode)
            {
                calculationNodes.Add(cn);
            }

            // Reversed so the result starts at the root, e.g. root, child, this.
            calculationNodes.Reverse();

            return calculationNodes;
        }

        /// <summary>
        /// Changes a section id of all nodes in this subtree.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        public void ChangeSectionIdInSubtree(string sectionId)
        {
            ChangeNodePropertyInSubtree(this, cn => cn.SectionId = sectionId);
        }

        /// <summary>
        ///     Removes the specified parent node children.
        /// </summary>
        /// <param name="parentNodeChildren">The parent node children.</param>
        public void Remove(IList<CalculationNode> parentNodeChildren)
        {
            // Children are inserted right after this node in their order, e.g. [A, this, B] with
            // children [x, y] becomes [A, x, y, B].
            var indexOf = parentNodeChildren.IndexOf(this) + 1;
            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].ParentNode = ParentNode;
                parentNodeChildren.Insert(indexOf + i, Children[i]);
            }

            // The promoted children take this node's parent, which a plain section list does not
            // set for them; removing this node does not clear its own ParentNode.
            parentNodeChildren.Remove(this);
        }

        /// <summary>
        /// Returns a clone of this subtree.
        /// </summary>
        /// <returns><see cref="CalculationNode"/>.</returns>
        public CalculationNode CloneSubtree()
        {
            return CloneSubtree(this);
        }

        /// <summary>
        /// Creates a new <see cref="CalculationNode"/> instance with all properties being the same as in this
        /// <see cref="CalculationNode"/> instance except <see cref="Children"/> property.
        /// </summary>
        /// <returns><see cref="CalculationNode"/>.</returns>
        public CalculationNode CreateCloneWithoutChildren()
        {
            return new CalculationNode(SectionId, Weight, Value, Label, SourceId, Enumerable.Empty<CalculationNode>());
        }

        /// <summary>
        /// Creates a new <see cref="CalculationNode"/> instance with all properties being the same as in this
        /// <see cref="CalculationNode"/> instance except <see cref="Children"/> property and <see cref="SectionId"/>
        /// which is updated using supplied value.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <returns><see cref="CalculationNode"/>.</returns>
        public CalculationNode CreateCloneWithoutChildren(string sectionId)
        {
            return new CalculationNode(sectionId, Weight, Value, Label, SourceId, Enumerable.Empty<CalculationNode>());
        }

        public bool Equals(CalculationNode other)
        {
            if (other is null)
            {
                return false;
            }

            // Id is unique per instance, so two distinct nodes are equal only when they share an
            // Id, which only happens with the same instance.
            return ReferenceEquals(this, other) || (Id.Equals(other.Id)
                                                    && Weight == other.Weight
                                                    && Value == other.Value
                                                    && Label == other.Label);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CalculationNode);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Id.GetHashCode();
                // Combines the same fields Equals compares, with 397 as the mixing multiplier;
                // unchecked lets overflow wrap.
                hashCode = (hashCode * 397) ^ Weight.GetHashCode();
                hashCode = (hashCode * 397) ^ (Value != null ? Value.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Label != null ? Label.GetHashCode() : 0);

                return hashCode;
            }
        }

        public override string ToString()
        {
            return Label;
        }

        protected override void ChangeExpansionState(bool isExpanded)
        {
            // Sets IsExpanded on this node and every descendant directly, not through their
            // ExpandAll.
            ChangeNodePropertyInSubtree(this, cn => cn.IsExpanded = isExpanded);
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollectionHelper.OnIndexableCollectionChanged<CalculationNode>(sender, e);

            // Only Add and Replace bring new items; Remove, Move and Reset leave parent links as
            // they were.
            if (e.Action != NotifyCollectionChangedAction.Add && e.Action != NotifyCollectionChangedAction.Replace)
            {
                return;
            }

            SetParentNode(e.NewItems.Cast<CalculationNode>());
        }

        private void SetParentNode(IEnumerable<CalculationNode> children)
        {
            foreach (var calculationNode in children)
            {
                calculationNode.ParentNode = this;
            }
        }

        private RollupType GetRollupType()
        {
            switch (Weight)
            {
                // Only weights 0, 1 and -1 are mapped; decimal 1.0 also matches the case 1 branch.
                case 0: return RollupType.NotApplicable;
                case 1: return RollupType.Add;
                case -1: return RollupType.Subtract;
                default: throw new ArgumentOutOfRangeException($"Unsupported '{Weight}' weight");
            }
        }

        private void LogCircularReferenceInPathIfDetected(CalculationNode sourceParentNode)
        {
            // This node is seeded into the set so a path that leads back to it counts as a cycle.
            var calculationNodes = new HashSet<CalculationNode> {this};
            for (var cn = sourceParentNode; cn != null; cn = cn.ParentNode)
            {
                if (calculationNodes.Contains(cn))
                {
                    // The logger is resolved through the service locator, so this throws if no
                    // locator is configured when a cycle is found.
                    ServiceLocator.Current.GetInstance<ILoggerFacade>().Error(
                        $"Circular reference was created. Section id: '{SectionId}', current node: '{Value}', " +
                        $"parent node: '{sourceParentNode?.Value}'. Stacktrace: {new StackTrace()}.");

                    return;
                }

                calculationNodes.Add(cn);
            }
        }

        private static IEnumerable<CalculationNode> GetAllNodes(CalculationNode calculationNode)
        {
            // Pre-order: the node itself comes before its descendants, each child subtree in turn.
            return calculationNode.Yield().Concat(calculationNode.Children.SelectMany(GetAllNodes));
        }

        private static void ChangeNodePropertyInSubtree(CalculationNode calculationNode, Action<CalculationNode> changeProperty)
        {
            changeProperty(calculationNode);
            foreach (var child in calculationNode.Children)
            {
                ChangeNodePropertyInSubtree(child, changeProperty);
            }
        }

        private static CalculationNode CloneSubtree(CalculationNode calculationNode)
        {
            // Nodes get new Ids, so a clone is never equal to its source; Order and the Source*
            // options are not copied.
            return new CalculationNode(
                calculationNode.SectionId,
                calculationNode.Weight,
                calculationNode.Value,
                calculationNode.Label,
                calculationNode.SourceId,
                calculationNode.Children.Select(CloneSubtree));
        }

        private string _value;
        private string _label;
        private decimal _weight;
        private CalculationNode _parentNode;
    }
}
