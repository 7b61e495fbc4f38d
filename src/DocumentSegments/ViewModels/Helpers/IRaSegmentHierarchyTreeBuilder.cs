/*
 * Fills a container view model from its model; one overload also takes another tree builder as an
 * argument.
 */
using Data.DocumentSegments;

namespace DocumentSegments.ViewModels.Helpers
{
    internal interface IRaSegmentHierarchyTreeBuilder
    {
        void ProcessContainer(IRaSegmentItemContainer model, IRaSegmentItemContainerViewModel viewModel);

        void ProcessContainer(IRaSegmentItemContainer model, IRaSegmentItemContainerViewModel viewModel,
            IRaSegmentHierarchyTreeBuilder treeBuilder);
    }
}
