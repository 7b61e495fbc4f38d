using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace TaxonomyData {
    /// <summary>
    /// Represent the hypercube node.
    /// </summary>
    public class HypercubeNode : DefinitionNode, ICloneable, IEquatable<HypercubeNode> {
        #region properties
        /// <summary>
        /// Name is appended on its own line in parentheses; when Name is null or empty only the
        /// label is returned, so there is no empty "()" line.
        /// </summary>
        public string LabelAndTechnicalName {
            get {
                if (!string.IsNullOrEmpty(this.Name)) {
                    return $"{this.DisplayLabel}\n({this.Name})";
                } else {
                    return this.DisplayLabel;
                }
            }
        }

        /// <summary>
        /// Conjunction type of the hypercube, stating the semantics that should be applied between the main hypercube and others hypercube.
        /// </summary>
        public HypercubeReferenceType ConjunctionType {
            get; set;
        }

        /// <summary>
        /// Represent the explicitness of the domain members, being either closed or not.
        /// </summary>
        public bool IsClosed {
            get; set;
        }

        /// <summary>
        /// Represents the contextElement attribute.
        /// </summary>
        public ContextElementType ContextElement {
            get; set;
        }

        /// <summary>
        /// Collection containing al the dimensions on this Hypercube.
        /// </summary>
        public ObservableCollection<IDimensionNode> Dimensions {
            get; set;
        }

        /// <summary>
        /// Find out whether one of the underlying elements is an extension element.
        /// </summary>
        public bool HasExtensionChildren {
            get {
                // Throws if Dimensions has been set to null through the public setter.
                return Dimensions.Any(dim => dim.HasExtensionChildren);
            }
        }

        /// <summary>
        /// Used to store the href attribute of the hypercube.
        /// </summary>
        public string ReferenceKey {
            get; set;
        }

        private bool _isEnabled;

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsEnabled {
            get {
                return _isEnabled;
            }
            set {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Hypercube has no dimensions for the Table, but a single 'null' dimension.
        /// EBA_ED, EIOPA.
        /// </summary>
        public bool IsNullHypercube {
            get; private set;
        }

        public bool IsArtificialHypercube {
            get {
                // A hypercube with no dimensions at all also counts as artificial, not only one
                // flagged as a null hypercube.
                return this.IsNullHypercube || Dimensions.Any() == false;
            }
        }

        private double _searchOpacity;

        public double SearchOpacity {
            get {
                return this._searchOpacity;
            }
            set {
                this._searchOpacity = value;
                OnPropertyChanged(nameof(SearchOpacity));
            }
        }

        private int _glowSize;

        public int GlowSize {
            get {
                return this._glowSize;
            }
            set {
                this._glowSize = value;
                OnPropertyChanged(nameof(GlowSize));
            }
        }

        private Color _glowColor;

        public Color GlowColor {
            get {
                return this._glowColor;
            }
            set {
                this._glowColor = value;
                OnPropertyChanged(nameof(GlowColor));
            }
        }
        #endregion

        // This hypercube is "null" hypercube for EIOPA and for EBA
        // Must be excluded from taxonomy _hypercubes graph in order to properly match hypercube-dimension-domain for excel template
        private readonly IReadOnlyList<string> _nullDimensionIDs = new List<string>() { "eiopa_NULL", "eba_NULL", "null-dimension" };

        /// <summary>
        /// Hypercube ids treated as null hypercubes by SetIsNullHypercube, independent of their
        /// dimensions.
        /// </summary>
        private readonly IReadOnlyList<string> _nullHypercubeIDs = new List<string>() { "eiopa_NULLHC" };

        /// <summary>
        /// Dimensions must be created and hooked before any dimension is added, or the State
        /// forwarding and null-hypercube check never run for it.
        /// </summary>
        public HypercubeNode() {
            this.IsEnabled = true;
            this.SearchOpacity = 1.0;
            this.GlowColor = Colors.Transparent;
            this.GlowSize = 0;
            this.Dimensions = new ObservableCollection<IDimensionNode>();
            // The handler is attached only to the collection created here; assigning a new
            // collection through the Dimensions setter leaves it unhooked.
            this.Dimensions.CollectionChanged += this.Dimensions_CollectionChanged;
        }

        /// <summary>
        /// As the Dimensions collection is updated, binds or unbinds the 'State' change notification of the dimensions.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void Dimensions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            // Only Add and Remove rebind handlers; Replace and Reset leave the State subscriptions
            // as they were, though the null check still reruns.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add) {
                foreach (IDimensionNode item in e.NewItems) {
                    // Weak subscription through PropertyChangedEventManager, so a dimension does
                    // not keep this hypercube alive.
                    System.ComponentModel.PropertyChangedEventManager.AddHandler(item, this.ItemPropertyChanged, nameof(IDimensionNode.State));
                }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove) {
                foreach (INotifyPropertyChanged item in e.OldItems) {
                    System.ComponentModel.PropertyChangedEventManager.RemoveHandler(item, this.ItemPropertyChanged, nameof(IDimensionNode.State));
                }
            }

            // Recomputed after every change so IsNullHypercube follows the dimensions; this
            // overwrites any value set earlier by SetIsNullHypercube.
            this.IsNullHypercube = this.CheckIfNullHypercube();
        }

        private void ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Re-raised under the name "State" on the hypercube, so bindings to State on the
            // hypercube refresh when any dimension changes its state.
            OnPropertyChanged(nameof(IDimensionNode.State));
        }

        public void SetIsNullHypercube(){
            // Id-based check, separate from the dimension-based one; the next change to Dimensions
            // replaces its result.
            this.IsNullHypercube = this._nullHypercubeIDs.Contains(this.Id);
        }

        /// <summary>
        /// Create a copy of an existing <see cref="HypercubeNode"/>, without cloning its children.
        /// </summary>
        /// <returns>A copy of the original instance.</returns>
        public HypercubeNode CloneWithoutChildren() {
            // Dimensions, search and glow values are not copied; the copy starts with an empty,
            // hooked Dimensions collection and default visuals.
            return new HypercubeNode() {
                ConjunctionType = this.ConjunctionType,
                ContextElement = this.ContextElement,
                DisplayLabel = this.DisplayLabel,
                Id = this.Id,
                IsAbstract = this.IsAbstract,
                IsClosed = this.IsClosed,
                IsUsable = this.IsUsable,
                IsEnabled = this.IsEnabled,
                Name = this.Name,
                Order = this.Order,
                ReferenceKey = this.ReferenceKey
            };
        }

        /// <summary>
        /// Deep copy: each dimension is cloned and added, which also triggers the null-hypercube
        /// check on the new node.
        /// </summary>
        public object Clone() {
            HypercubeNode newNode = this.CloneWithoutChildren();

            foreach (IDimensionNode item in this.Dimensions) {
                newNode.Dimensions.Add((IDimensionNode)item.Clone());
            }

            return newNode;
        }

        public bool Equals(HypercubeNode other) {
            if (other is null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }

            // Labels, Name, Order and visual state are ignored; only identity, semantics and
            // dimensions count.
            if (this.Id != other.Id
                || this.ConjunctionType != other.ConjunctionType
                || this.IsClosed != other.IsClosed
                || this.ContextElement != other.ContextElement
                || this.Dimensions.Count != other.Dimensions.Count) { return false; }

            // Order-insensitive: each dimension needs an equal counterpart with the same Id in the
            // other list. Duplicates are not counted, so [A, A] equals [A, B] only if B matches A.
            foreach (IDimensionNode dimension in this.Dimensions) {
                if (other.Dimensions.Where(dim => dim.Id == dimension.Id).Any(d => d.Equals(dimension)) == false) { return false; }
            }

            return true;
        }

        public override bool Equals(object obj) {
            if (obj is null) { return false; }

            if (!(obj is HypercubeNode hypercube)) { return false; }

            return this.Equals(hypercube);
        }

        public override int GetHashCode() {
            // Consistent with Equals, which always compares Id; throws when Id is null.
            return this.Id.GetHashCode();
        }

        public override string ToString() {
            return this.Id;
        }

        /// <summary>
        /// Checks if the hypercube contains only the single null dimension. 
        /// EBA_ED, EBA_Solvency
        /// </summary>
        /// <returns>true if the hypercube contains only the single null dimension</returns>
        private bool CheckIfNullHypercube() {
            // Only a single dimension whose Id is one of the null dimension ids qualifies; two
            // dimensions including a null one do not.
            return this.Dimensions.Count == 1 && this._nullDimensionIDs.Contains(this.Dimensions[0].Id);
        }
    }
}
