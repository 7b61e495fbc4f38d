/*
 * Node types for a tree view of roll-forward relationships. Folders hold child nodes, and leaves
 * wrap a tag anchor and are selectable. Two singleton placeholders with empty names stand for a
 * deleted entry and for no choice. The shared base is a ViewModel whose IsExpanded and IsVisible
 * setters go through SetValue, so a bound view can follow them.
 */
using System.Collections.Generic;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;

namespace GalveRia.RollForwardRelationship.Data
{
    internal sealed class RollForwardRelationshipHierarchyDeleted : RollForwardRelationshipHierarchyNode
    {
        private RollForwardRelationshipHierarchyDeleted() : base(string.Empty)
        {
        }

        /// <summary>
        /// A single shared instance, so code can recognise the deleted state by reference.
        /// </summary>
        public static RollForwardRelationshipHierarchyNode Instance { get; } = new RollForwardRelationshipHierarchyDeleted();

        /// <summary>
        /// Cannot be selected, unlike the None placeholder.
        /// </summary>
        public override bool IsSelectable => false;
    }

    internal sealed class RollForwardRelationshipHierarchyFolder : RollForwardRelationshipHierarchyNode
    {
        public RollForwardRelationshipHierarchyFolder(string name,
                                                      RollForwardRelationshipHierarchyFolderType folderType,
                                                      List<RollForwardRelationshipHierarchyNode> children,
                                                      bool isCurrent = false) : base(name)
        {
            FolderType = folderType;
            // The list is stored by reference, so changes the caller makes afterwards appear in
            // Children.
            Children = children;
            IsCurrent = isCurrent;
        }

        public RollForwardRelationshipHierarchyFolderType FolderType { get; }

        public List<RollForwardRelationshipHierarchyNode> Children { get; }

        public bool IsCurrent { get; }

        public override bool IsSelectable => false;
    }

    internal sealed class RollForwardRelationshipHierarchyLeaf : RollForwardRelationshipHierarchyNode
    {
        public RollForwardRelationshipHierarchyLeaf(string name, ITagAnchor anchor) : base(name)
        {
            Anchor = anchor;
        }

        public ITagAnchor Anchor { get; }

        public override bool IsSelectable => true;
    }

    internal abstract class RollForwardRelationshipHierarchyNode : ViewModel
    {
        /// <summary>
        /// Every node starts out expanded and visible.
        /// </summary>
        private bool _isExpanded = true;
        private bool _isVisible = true;

        protected RollForwardRelationshipHierarchyNode(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { SetValue(ref _isExpanded, value); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetValue(ref _isVisible, value); }
        }

        public abstract bool IsSelectable { get; }
    }

    internal sealed class RollForwardRelationshipHierarchyNone : RollForwardRelationshipHierarchyNode
    {
        private RollForwardRelationshipHierarchyNone() : base(string.Empty)
        {
        }

        /// <summary>
        /// A single shared instance for the "no relationship" choice. It stays selectable so the
        /// user can pick it.
        /// </summary>
        public static RollForwardRelationshipHierarchyNode Instance { get; } = new RollForwardRelationshipHierarchyNone();

        public override bool IsSelectable => true;
    }
}
