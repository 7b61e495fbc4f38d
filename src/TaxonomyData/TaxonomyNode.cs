using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Extensions;
using MoreLinq;
using SuccincT.Options;
using TaxonomyData.Enums;

namespace TaxonomyData
{
    public sealed class TaxonomyNode : TaxonomyNodeBase, IEquatable<TaxonomyNode>
    {
        #region properties
        /// <summary>
        /// Matches number groups separated by dots or spaces, e.g. "C 01.00a" matches "01.00"; the
        /// lookahead captures a following letter without consuming it.
        /// </summary>
        private static readonly Regex SectionCodeRegex = new Regex(@"\d+(?:(?:\.|\s)\d+)*(?=(?<char>[a-z]?))", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public BalanceType Balance { get; set; }

        public XbrlCustomType OverriddenTypeDefinition { get; set; }

        /// <summary>
        /// GUID that uniquely identifies each node.
        /// </summary>
        public string UniqueId { get; set; }

        public string ParentUniqueId { get; set; }

        public string LabelAndTechnicalName
        {
            get
            {
                if (string.IsNullOrEmpty(this.Name))
                {
                    return this.DisplayLabel;
                }

                return this.DisplayLabel + Environment.NewLine + "(" + this.Name + ")";
            }
        }

        /// <summary>
        /// ID of the English label.
        /// </summary>
        public string LabelId { get; set; }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string LabelInEnglish { get; set; } = string.Empty;

        /// <summary>
        /// Order in the XML file.
        /// </summary>
        public double Order { get; set; }

        /// <summary>
        /// None for core nodes; a value marks the node as an extension, see IsExtension.
        /// </summary>
        public Option<string> CoreSectionCode { get; set; } = Option<string>.None();

        /// <summary>
        /// Child nodes, if this node has any. Otherwise empty list, or null.
        /// </summary>
        public ObservableCollection<TaxonomyNode> Children
        {
            get
            {
                // May be null if a caller sets it so; several methods below check for that, but
                // others do not.
                return this._children;
            }

            set
            {
                // Replacing the collection does not hook Children_CollectionChanged onto the new
                // one, and the new children are not rebound.
                this._children = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The TagState tells you if the item has been modified by the user. 
        /// </summary>
        public TagUsageIndicator TagState
        {
            get
            {
                return this._tagState;
            }

            set
            {
                this._tagState = value;
                this.OnPropertyChanged();
            }
        }
       
        /// <summary>
        /// Contains the EnumerationMember-List (Members with suffix label) 
        /// </summary>
        public List<EnumMember> EnumMembers { get; set; }

        /// <summary>
        /// Pseudo ID of the TaxonomyNode. 
        /// </summary>
        public string HrefId { get; set; }

        /// <summary>
        /// Filename of the LinkbaseElement, which the HrefId refers to. Example for HrefFilename: eba_met.xsd 
        /// </summary>
        public string HrefFilename { get; set; }

        /// <summary>
        /// Definition node type.
        /// </summary>
        public DefinitionNodeType DefinitionNodeType { get; set; }

        public List<string> RequiredElements { get; set; }

        public List<string> SimilarTuples { get; set; }

        /// <summary>
        /// Hypercube reference list.
        /// </summary>
        public List<HypercubeReference> HypercubeRefs { get; set; }

        /// <summary>
        /// Conjunction type means "also", 
        /// </summary>
        public HypercubeReferenceType ConjunctionType { get; set; }

        /// <summary>
        /// Reference to the XBRL Context element ID for the given fact.
        /// </summary>
        public ContextElementType ContextElementType { get; set; }

        /// <summary>
        /// A node is an extension if it has a core section code or was created manually.
        /// </summary>
        public bool IsExtension
        {
            get
            {
                return this.CoreSectionCode.HasValue || this.IsManuallyCreated;
            }
        }

        public bool IsManuallyCreated { get; set; }

        public Option<string> WiderAnchoringTagName = Option<string>.None();

        public Option<List<string>> NarrowerAnchoringTagNames = Option<List<string>>.None();

        public bool IsNonRemovable { get; set; }

        /// <summary>
        /// true if <code>xbrldt:hypercubeItem</code> element has <code>xbrldt:closed = "true"</code> attribute. Only for hypercubes. 
        /// </summary>
        public bool IsClosed { get; set; }

        public string Default { get; set; }

        /// <summary>
        /// Only for dimension node. Describes whether the item is a typed dimension. 
        /// </summary>
        public bool IsTypedDimension { get; set; }

        /// <summary>
        /// Only for caregory node.
        /// </summary>
        public string TypedDomainReference { get; set; }

        public List<NamespaceReference> NamespaceReferences { get; set; }

        public List<TupleItemDefinition> TupleDefinition { get; set; }
        
        private ObservableCollection<TaxonomyNode> _children;
        private TagUsageIndicator _tagState;
        private TaxonomyNode _parentNode;
        #endregion

        /// <summary>
        /// The order matters: Children must exist and be hooked before ParentNode is ever set,
        /// because its setter walks the children.
        /// </summary>
        public TaxonomyNode()
        {
            this.TagState = TagUsageIndicator.NotUsed;
            this.Order = 1.0;
            this.DisplayLabel = string.Empty;
            this.Children = new ObservableCollection<TaxonomyNode>();
            this.Children.CollectionChanged += this.Children_CollectionChanged;

            this.HypercubeRefs = new List<HypercubeReference>();

            this.Type = string.Empty;
            this.Balance = BalanceType.NotApplicable;
            // A new GUID per instance; Clone also issues a fresh one, so UniqueId never carries
            // over.
            this.UniqueId = Guid.NewGuid().ToString();
            this.IsUsable = true;
            this.RequiredElements = new List<string>();
            this.EnumMembers = new List<EnumMember>();
            this.SimilarTuples = new List<string>();
            this.NamespaceReferences = new List<NamespaceReference>();

            this.TupleDefinition = new List<TupleItemDefinition>();
        }

        /// <summary>
        /// Throws if the section label has no digits. Characters that are not letters or digits are
        /// removed from the first match, e.g. "01.00" becomes "0100".
        /// </summary>
        public string GetSectionCode() {
            return SectionCodeRegex.Matches(
                        GetSectionNode().DisplayLabel)
                        .ToEnumerable()
                        .First()
                        .Where(char.IsLetterOrDigit)
                        .ConvertToString();
        }

        public TaxonomyNode ParentNode
        {
            get
            {
                return this._parentNode;
            }

            set
            {
                this._parentNode = value;
                this.OnPropertyChanged();
                // Children get this node as their parent again; each child's setter recurses down
                // its own subtree, so setting ParentNode walks the whole subtree.
                this.TellChildrenThatYouAreTheirParent();
            }
        }

        /// <summary>
        /// As the collection is updated, binds the 'TagUsageStatus' to TaxonomyNodes.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only additions are bound; removed children keep their weak handler and still
                // update this node.
                this.BindItems(e.NewItems.Cast<TaxonomyNode>());
            }
        }

        /// <summary>
        /// Updates parent <see cref="TaxonomyNode"/> <see cref="TagUsageIndicator"/> when the tag state of a child changes.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var node = sender as TaxonomyNode;

            // The manager already filters on TagState; this check also guards against senders that
            // are not TaxonomyNodes.
            if (node == null || e.PropertyName != nameof(this.TagState))
            {
                return; // Only updates was interested.
            }

            // Propagates upward: each parent's setter raises its own change, which its parent
            // handles in turn, so the change can climb to the root.
            switch (node.TagState)
            {
                case TagUsageIndicator.Used:
                    {
                        // A parent marked Used keeps that state; it is never downgraded to
                        // ChildNodeUsed.
                        if (node.ParentNode == null || node.ParentNode.TagState == TagUsageIndicator.Used)
                        {
                            break; // No more parents.
                        }

                        node.ParentNode.TagState = TagUsageIndicator.ChildNodeUsed;
                        break;
                    }
                case TagUsageIndicator.NotUsed:
                    {
                        // A parent is reset to NotUsed only when no other child is still used or
                        // has used children.
                        if (node.ParentNode == null || node.ParentNode.TagState == TagUsageIndicator.Used ||
                            node.ParentNode.Children.Any(child => child.TagState.IsTagOrChildNodeUsed()))
                        {
                            break;
                        }

                        node.ParentNode.TagState = TagUsageIndicator.NotUsed;
                        break;
                    }
                case TagUsageIndicator.ChildNodeUsed:
                    {
                        if (node.ParentNode != null && node.ParentNode.TagState != TagUsageIndicator.Used)
                        {
                            node.ParentNode.TagState = TagUsageIndicator.ChildNodeUsed;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Bind  PropertyChanged event of each TaxonomyNode in the itemList to the item_PropertyChanged event.
        /// </summary>
        /// <param name="itemList">Item list.</param>
        private void BindItems(IEnumerable<TaxonomyNode> itemList)
        {
            foreach (TaxonomyNode item in itemList)
            {
                PropertyChangedEventManager.AddHandler(item, this.item_PropertyChanged, nameof(this.TagState));
            }
        }

        /// <summary>
        /// Create a copy of an existing ItemNode without cloning its children.
        /// </summary>
        /// <returns>A copy of the original instance without reference.</returns>
        public TaxonomyNode Clone()
        {
            // Shallow: no children, and the copy keeps the original's ParentNode.
            return this.Clone(false, false);
        }

        /// <summary>
        /// Create a copy of an existing ItemNode, optionally cloning its children.
        /// </summary>
        /// <param name="shouldCloneChildren">If children should be cloned as well.</param>
        /// <param name="shouldOverwriteParents">If should overwrite or take the same parents as the original.</param>
        /// <returns>A copy of the original instance without reference.</returns>
        public TaxonomyNode Clone(bool shouldCloneChildren, bool shouldOverwriteParents = false)
        {
            // The list properties (EnumMembers, RequiredElements, SimilarTuples, TupleDefinition)
            // are shared with the original, not copied; only OverriddenTypeDefinition is cloned.
            TaxonomyNode newNode = new TaxonomyNode()
            {
                ParentNode = this.ParentNode,
                TagState = this.TagState,
                Id = this.Id,
                DisplayLabel = this.DisplayLabel,
                StandardLabel = this.StandardLabel,
                LabelInEnglish = this.LabelInEnglish,
                DocumentationLabel = this.DocumentationLabel,
                Order = this.Order,
                UniqueId = Guid.NewGuid().ToString(),
                LabelId = this.LabelId,
                HrefId = this.HrefId,
                HrefFilename = this.HrefFilename,
                Type = this.Type,
                IsAbstract = this.IsAbstract,
                Balance = this.Balance,
                PeriodType = this.PeriodType,
                ContextElementType = this.ContextElementType,
                ConjunctionType = this.ConjunctionType,
                IsManuallyCreated = this.IsManuallyCreated,
                IsNonRemovable = this.IsNonRemovable,
                CoreSectionCode = this.CoreSectionCode,
                IsClosed = this.IsClosed,
                Default = this.Default,
                IsUsable = this.IsUsable,
                SubstitutionGroup = this.SubstitutionGroup,
                IsTypedDimension = this.IsTypedDimension,
                TypedDomainReference = this.TypedDomainReference,
                DefinitionNodeType = this.DefinitionNodeType,
                EnumMembers = this.EnumMembers,
                RequiredElements = this.RequiredElements,
                SimilarTuples = this.SimilarTuples,
                Name = this.Name,
                LabelType = this.LabelType,
                LabelRole = this.LabelRole,
                TupleDefinition = this.TupleDefinition,
                OverriddenTypeDefinition = (XbrlCustomType)this.OverriddenTypeDefinition?.Clone(),
                WiderAnchoringTagName = this.WiderAnchoringTagName,
                NarrowerAnchoringTagNames = this.NarrowerAnchoringTagNames
            };

            if (!shouldCloneChildren)
            {
                return newNode;
            }

            // Children are cloned recursively; each clone still points at the original parent
            // until it is reset below.
            foreach (TaxonomyNode child in this.Children.Select(child => child.Clone(true, shouldOverwriteParents)))
            {
                child.ParentUniqueId = newNode.UniqueId;
                newNode.Children.Add(child);
                // Without shouldOverwriteParents, cloned children keep pointing at the original
                // parent node while sitting in the new node's Children.
                if (shouldOverwriteParents && child.ParentNode != null)
                {
                    child.ParentNode = newNode;
                }
            }

            return newNode;
        }

        public void UpdateAllTagUsageIndicators(TagUsageIndicator tagUsageIndicator)
        {
            // Writes the field directly, so no change notification fires and no propagation to
            // parents takes place; call NotifyStatusChanged to refresh the UI.
            this._tagState = tagUsageIndicator;

            if (this.Children == null)
            {
                return;
            }

            foreach (TaxonomyNode child in this.Children)
            {
                child.UpdateAllTagUsageIndicators(tagUsageIndicator);
            }
        }

        /// <summary>
        /// Compares Id, LabelId, LabelType, extension state and section. 
        /// </summary>
        /// <param name="obj">Any other object.</param>
        /// <returns>True, if equals, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var node = obj as TaxonomyNode;
            return node != null && this.Equals(node);
        }

        /// <summary>
        /// Compares Id, LabelId, LabelType, extension state and section. 
        /// </summary>
        /// <param name="other">Any other item node.</param>
        /// <returns>True, if equals, otherwise false.</returns>
        public bool Equals(TaxonomyNode other)
        {
            // The section check is skipped when this node has no parent, so a root can equal a
            // node from any section. Throws if other is null.
            return this.Id == other.Id && this.LabelId == other.LabelId &&
            this.LabelType == other.LabelType &&
            this.IsExtension == other.IsExtension &&
            (this.ParentNode == null || this.GetSectionNode()?.Id == other.GetSectionNode()?.Id);
        }

        /// <summary>
        /// Hash over Id, LabelType, LabelId, extension state and section. 
        /// </summary>
        /// <returns>GetHashCode.</returns>
        public override int GetHashCode()
        {
            // Must combine the same fields as Equals; the section id is left out for root nodes,
            // as it is in Equals.
            return ((((this.Id?.GetHashCode() ?? 0) * 397 ^ this.LabelType.GetHashCode()) * 397 ^ (this.LabelId?.GetHashCode() ?? 0)) * 397 ^ this.IsExtension.GetHashCode()) * 397 ^ (this.ParentNode == null ? 0 : this.GetSectionNode().Id?.GetHashCode() ?? 0);
        }

        /// <summary>
        /// In case the parent node for the taxonomy changes: the children of the taxonomy node need to know that the new node is their parent now.  
        /// </summary>
        public void TellChildrenThatYouAreTheirParent()
        {
            // A parent that is already set still triggers a notification and a recursive walk for
            // each child.
            if (this.Children == null || this.Children.Count == 0) { return; }
            // Iterates a copy, so handlers reacting to the set may change Children without
            // breaking the loop.
            this.Children.ToList().ForEach(c =>
            {
                c.ParentNode = this;
            });
        }
        
        /// <summary>
        /// Informs the UI that the node has been used somewhow and that visual representation needs to be changed. 
        /// </summary>
        public void NotifyStatusChanged() {
            this.OnPropertyChanged(nameof(this.TagState));
            this.OnPropertyChanged(nameof(this.IsExpanded));
        }

        /// <summary>
        /// Returns itself and all child nodes:
        /// -> can be used with MoreEnumerable from MoreLinq
        /// </summary>
        /// <returns></returns>
        public IEnumerable<TaxonomyNode> GetAllChildNodesIncludingRoot() {
            return GetAllChildNodesIncludingRoot(this);
        }

        /// <summary>
        /// Returns all child nodes of a root function also as part of the collection.
        /// </summary>
        /// <param name="rootTaxonomyNode"></param>
        /// <returns></returns>
        private static IEnumerable<TaxonomyNode> GetAllChildNodesIncludingRoot(TaxonomyNode rootTaxonomyNode) {
            // The root comes first, then each subtree depth-first.
            if (!rootTaxonomyNode.Children.Any()) { return rootTaxonomyNode.Yield(); }

            return rootTaxonomyNode.Yield().Concat(rootTaxonomyNode.Children.SelectMany(GetAllChildNodesIncludingRoot));
        }

        /// <summary>
        /// Matches on Name, not Id. When several nodes match, the last match found in depth-first
        /// order wins, because the loop does not stop early; returns null if there is none.
        /// </summary>
        public static TaxonomyNode SearchTaxonomyNodeTree(TaxonomyNode taxonomyNode, string xbrlID) {
            TaxonomyNode recFunResult = null;
            if (taxonomyNode.Name == xbrlID) { 
                return taxonomyNode;
            } else {
                foreach (var child in taxonomyNode.Children) {
                    var recFunResultFromChild = SearchTaxonomyNodeTree(child, xbrlID);
                    if (recFunResultFromChild != null) {
                        recFunResult = recFunResultFromChild;
                    }
                }
            }
            return recFunResult;
        }

        /// <summary>
        /// Returns just one node of type section in the tree of the given <see cref="TaxonomyNode"/>,
        /// where node ParentNode is not null. If something goes wrong, follows its parents: must stop at (unique) Root. 
        /// </summary>
        /// <returns></returns>
        public TaxonomyNode GetSectionNode() {
            // A root is its own section.
            if (this.ParentNode == null) { return this; }
            TaxonomyNode node = this;
            TaxonomyNode pn = this.ParentNode;
            // Stops at the child of the root, so the result sits one level below the root.
            while (pn.ParentNode != null) {
                node = pn;
                pn = pn.ParentNode;
            }
            
            return node;
        }

        /// <summary>
        /// Returns Stack of all parents which the TaxonomyNode has. 
        /// </summary>
        /// <returns></returns>
        public Stack<TaxonomyNode> GetNodeSubTree() {
            // The root itself is never pushed. When popped, the nodes come from the top-level
            // section down to this node.
            var stack = new Stack<TaxonomyNode>();
            stack.Push(this);
            if (this.ParentNode == null) { return stack; }

            TaxonomyNode pn = this.ParentNode;
            while (pn.ParentNode != null) {
                stack.Push(pn);
                pn = pn.ParentNode;
            }
            return stack;
        }

        /// <summary>
        /// Replaces this node with the given node in its parent, handing over the children.
        /// </summary>
        /// <param name="newTaxonomyNode"></param>
        public void Replace(TaxonomyNode newTaxonomyNode) {
            // The new node's old children are discarded, and this node's children are handed over.
            newTaxonomyNode.Children.Clear();
            // Each added child is bound for tag propagation by the new node's collection handler.
            newTaxonomyNode.Children.AddRange(this.Children);
            foreach (TaxonomyNode child in this.Children) {
                child.ParentNode = newTaxonomyNode;
            }
            // Throws if this node has no parent; IndexOf relies on the overridden Equals, so an
            // equal sibling that comes earlier would be replaced instead.
            int index = ParentNode.Children.IndexOf(this);
            ParentNode.Children.RemoveAt(index);
            ParentNode.Children.Insert(index, newTaxonomyNode);
        }
    }
}
