using Data.DocumentSegments;

using DocumentSegments.Contracts.CommandsAndQueries;

namespace DocumentSegments.Contracts
{
    /// <summary>
    /// The commands and queries on a document's segment hierarchy that other parts may send.
    /// </summary>
    public interface IRaSegmentHierarchyService
    {
        void Execute(AddNewRootSegmentWithoutContentCommand command);

        void Execute(UpdateSegmentItemTimeStampCommand command);

        void Execute(SynchronizeDocumentSegmentsCommand command);

        void Execute(FillSegmentEmptyTimeStampsCommand command);

        SegmentType Execute(GetSegmentTypeQuery query);

        string Execute(GetSegmentItemFullNameQuery query);

        bool Execute(IsSegmentContentAllowedToBeEditedInReportQuery query);

        int Execute(GetSegmentItemOrderQuery query);
    }
}
