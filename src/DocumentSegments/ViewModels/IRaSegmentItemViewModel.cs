/*
 * A child node with a parent container, an integer order, an optional suppression rule id, a name
 * and a tagged-state refresh.
 */
using System;
using Common.ViewModelInfrastructure;

namespace DocumentSegments.ViewModels
{
    internal interface IRaSegmentItemViewModel :
        IRaSegmentHierarchyItemViewModel
    {
        IRaSegmentItemContainerViewModel Parent { get; set; }

        int Order { get; set; }

        Guid? SuppressionRuleId { get; set; }

        string Name { get; set; }

        void RefreshTaggedState();
    }
}
