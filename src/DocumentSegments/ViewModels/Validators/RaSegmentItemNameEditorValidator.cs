/*
 * Validates the segment item name editor's Name, requiring it to be non-empty and unique among its
 * siblings. Uniqueness is asked of the hierarchy service using the current document's id, the
 * parent's Id, the item's Id and the candidate name.
 */
using Common;
using DocumentSegments.Services;
using EnsureThat;
using FluentValidation;

namespace DocumentSegments.ViewModels.Validators
{
    internal class RaSegmentItemNameEditorValidator : AbstractValidator<RaSegmentItemNameEditorViewModel>
    {
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IRaCurrentDocumentService _currentDocumentService;

        public RaSegmentItemNameEditorValidator(IRaSegmentHierarchyService segmentHierarchyService, IRaCurrentDocumentService currentDocumentService)
        {
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _segmentHierarchyService = segmentHierarchyService;
            _currentDocumentService = currentDocumentService;

            InitializeValidationRules();
        }

        private void InitializeValidationRules()
        {
            RuleFor((vm) => vm.Name)
                .NotEmpty().WithMessage("Name cannot be empty")
                .NotNull().WithMessage("Name cannot be null")
                .Must(BeUnique).WithMessage("Name should be unique amongst siblings");
        }

        private bool BeUnique(RaSegmentItemNameEditorViewModel vm, string name)
        {
            // An item without a parent passes without a query being run, so Parent.Id below is
            // only read when Parent is set.
            if (vm.SegmentItem.Parent == null)
            {
                return true;
            }

            // The query's boolean result is returned as the rule's outcome; false produces the
            // "unique amongst siblings" message.
            return _segmentHierarchyService.Execute(new Services.Hierarchy.CommandsAndQueries.CheckSegmentItemNameQuery(_currentDocumentService.CurrentDocument.Id)
            {
                ParentId = vm.SegmentItem.Parent.Id,
                SegmentItemId = vm.SegmentItem.Id,
                SegmentItemName = name
            });
        }
    }
}
