/*
 * Declares the conversions between segment item models, view models, dialog view models and
 * hierarchy commands. ToViewModel builds view models from models and suppression rules, and
 * ToModel builds a model from an add command. The Map overloads return nothing and write into a
 * destination the caller passes in, so the caller must create it first: dialog input goes into add
 * or edit commands, edit commands go into models, and models go into view models. Clone takes a
 * segment item and returns one.
 */
using Common;
using Data.DocumentSegments;
using DocumentSegments.Models;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.ViewModels;

namespace DocumentSegments.Converters
{
    internal interface IRaSegmentItemConverter
    {
        IRaSegmentItemViewModel ToViewModel(IRaSegmentItem model);

        IRaSegmentHierarchyRootViewModel ToViewModel(IRaSegmentHierarchyRoot model, Models.DocumentType documentType);

        SuppressionRuleViewModel ToViewModel(SuppressionRule model);

        IRaSegmentItem ToModel(AddNewSegmentItemCommandBase command);

        void Map(ICreateNewSegmentDialogViewModel source, AddNewSegmentCommand destination);

        void Map(ICreateNewSegmentFolderDialogViewModel source, AddNewSegmentFolderCommand destination);

        void Map(IEditSegmentDialogViewModel source, EditSegmentCommand destination);

        void Map(IEditSegmentFolderDialogViewModel source, EditSegmentFolderCommand destination);

        void Map(EditSegmentItemCommandBase source, IRaSegmentItem destination);

        void Map(IRaSegmentItem source, IRaSegmentItem destination);

        void MapExceptHiddenProperties(RaSegment source, RaSegment destination);

        void Map(IRaSegment source, IRaSegmentViewModel destination);

        void Map(IRaSegmentFolder source, IRaSegmentFolderViewModel destination);

        void Map(IRaSegmentViewModel source, IEditSegmentDialogViewModel destination);

        void Map(IRaSegmentFolderViewModel source, IEditSegmentFolderDialogViewModel destination);

        IRaSegmentItem Clone(IRaSegmentItem segmentItem);
    }
}
