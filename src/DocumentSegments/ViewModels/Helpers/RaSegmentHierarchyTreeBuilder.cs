/*
 * Fills a view-model tree from a model tree of segment items. For each container, the children are
 * converted in ascending Order and appended to the view model's Children. Any child that is a
 * container on both sides is then descended into through a tree builder. The two-argument overload
 * uses this builder for that step, while the three-argument overload lets a caller supply another
 * one.
 */
using System.Linq;
using Data.DocumentSegments;
using DocumentSegments.Converters;
using EnsureThat;

namespace DocumentSegments.ViewModels.Helpers
{
    internal sealed class RaSegmentHierarchyTreeBuilder : IRaSegmentHierarchyTreeBuilder
    {
        private readonly IRaSegmentItemConverter _segmentItemConverter;

        public RaSegmentHierarchyTreeBuilder(IRaSegmentItemConverter segmentItemConverter)
        {
            Ensure.That(segmentItemConverter, nameof(segmentItemConverter)).IsNotNull();

            _segmentItemConverter = segmentItemConverter;
        }

        public void ProcessContainer(IRaSegmentItemContainer model, IRaSegmentItemContainerViewModel viewModel)
        {
            ProcessContainerInternal(model, viewModel, this);
        }

        public void ProcessContainer(
            IRaSegmentItemContainer model,
            IRaSegmentItemContainerViewModel viewModel,
            IRaSegmentHierarchyTreeBuilder treeBuilder)
        {
            ProcessContainerInternal(model, viewModel, treeBuilder);
        }

        /// <summary>
        /// Recursion goes through the two-argument ProcessContainer of treeBuilder, so a
        /// substituted builder handles every deeper level itself.
        /// </summary>
        private void ProcessContainerInternal(IRaSegmentItemContainer model, IRaSegmentItemContainerViewModel viewModel, IRaSegmentHierarchyTreeBuilder treeBuilder)
        {
            Ensure.That(model, nameof(model)).IsNotNull();
            Ensure.That(viewModel, nameof(viewModel)).IsNotNull();
            Ensure.That(treeBuilder, nameof(treeBuilder)).IsNotNull();

            // OrderBy is stable: children ordered 3, 1, 2 are added as 1, 2, 3, and equal Order
            // values keep their model sequence.
            foreach (var childItemModel in model.Children.OrderBy((c) => c.Order))
            {
                var childItemViewModel = _segmentItemConverter.ToViewModel(childItemModel);
                // Children are appended without clearing, so processing the same view model twice
                // duplicates its children.
                viewModel.Children.Add(childItemViewModel);
                // Both checks are needed: a container view model built from a non-container model
                // is added but not descended into.
                if (childItemViewModel is IRaSegmentItemContainerViewModel childItemContainerViewModel && childItemModel is IRaSegmentItemContainer childItemContainerModel)
                {
                    treeBuilder.ProcessContainer(childItemContainerModel, childItemContainerViewModel);
                }
            }
        }
    }
}
