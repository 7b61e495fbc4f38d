/*
 * A tree node for the view that groups hypercube nodes under one primary taxonomy node and exposes
 * bindable expansion and enabled state. Both public expand methods share one walk: they expand
 * this node and each child hypercube, then apply an action to every dimension of those hypercubes.
 * One action expands each dimension fully and the other collapses it, which leaves the tree open
 * down to the dimension level.
 */
using System;
using System.Collections.ObjectModel;
using Common.ViewModelInfrastructure;
using TaxonomyData;

namespace GalveRia
{
    public class SecondaryTagParentNodeViewModel : ViewModel
    {
        private TaxonomyNode _primaryTagNode;
        private ObservableCollection<HypercubeNode> _children = new ObservableCollection<HypercubeNode>();
        private bool _isExpanded;
        private bool _isEnabled = true;

        public string DisplayLabel
        {
            // With no primary node set, the label is an empty string rather than null.
            get { return PrimaryTagNode?.DisplayLabel ?? string.Empty; }
        }

        public TaxonomyNode PrimaryTagNode
        {
            get { return _primaryTagNode; }
            set { SetValue(ref _primaryTagNode, value, "PrimaryTagNode"); }
        }

        public ObservableCollection<HypercubeNode> Children
        {
            get { return _children; }
            set { SetValue(ref _children, value, "Children"); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { SetValue(ref _isExpanded, value, "IsExpanded"); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled;}
            set { SetValue( ref _isEnabled, value, "IsEnabled" ); }
        }

        public void ExpandAll()
        {
            ExpandTopNodesAndToggleDimensionsState( d => d.ExpandAll() );
        }

        public void CollapseAllToDimensionParentLevel()
        {
            ExpandTopNodesAndToggleDimensionsState( d => d.CollapseAll() );
        }

        /// <summary>
        /// Reads the Children collection at call time, so a collection set through the property
        /// setter is the one walked. Each hypercube is marked expanded before its dimensions are
        /// toggled, so a call to CollapseAll still leaves the dimension nodes visible.
        /// </summary>
        private void ExpandTopNodesAndToggleDimensionsState(Action<IDimensionNode> toggleDimensionState)
        {
            // Expanding this node first keeps the children reachable in the tree.
            IsExpanded = true;
            foreach ( var childHypercubeNode in Children )
            {
                childHypercubeNode.IsExpanded = true;

                foreach ( var d in childHypercubeNode.Dimensions )
                {
                    toggleDimensionState(d);
                }
            }
        }
    }
}
