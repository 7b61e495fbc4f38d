using Data.DocumentSegments;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;

namespace DocumentSegments.Services
{
    /// <summary>
    /// The segment hierarchy's commands and queries within this part: the contract's and the
    /// ones on the part's own commands.
    /// </summary>
    internal interface IRaSegmentHierarchyService : Contracts.IRaSegmentHierarchyService
    {
        void Execute(AddNewSegmentCommand command);

        void Execute(AddNewSegmentFolderCommand command);

        void Execute(RemoveSegmentItemCommand command);

        void Execute(ChangeSegmentItemOrderCommand command);

        void Execute(ChangeSegmentItemNameCommand command);

        void Execute(EditSegmentCommand command);

        void Execute(EditSegmentFolderCommand command);

        void Execute(MoveSegmentItemCommand command);

        void Execute(ChangeRootNameCommand command);

        IRaSegmentHierarchyRoot Execute(GetRootQuery query);

        IRaSegmentHierarchyItem Execute(FindSegmentHierarchyItemQuery query);

        bool Execute(CheckSegmentItemNameQuery query);

        string Execute(SuggestDefaultNameQuery query);
    }
}
