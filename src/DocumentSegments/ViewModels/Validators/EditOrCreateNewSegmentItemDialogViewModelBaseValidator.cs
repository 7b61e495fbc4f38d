/*
 * Validates the Name of edit-or-create segment item dialogs. A name must be non-empty and unique
 * among its siblings. Uniqueness is answered by the hierarchy service through a query built from
 * the current document's id, the parent's Id, the item's Id and the candidate name.
 */
using Common;
using DocumentSegments.Services;
using EnsureThat;
using FluentValidation;

namespace DocumentSegments.ViewModels.Validators
{
    internal class EditOrCreateNewSegmentItemDialogViewModelBaseValidator : AbstractValidator<EditOrCreateNewSegmentItemDialogViewModelBase>
    {
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IRaCurrentDocumentService _currentDocumentService;

        public EditOrCreateNewSegmentItemDialogViewModelBaseValidator(IRaSegmentHierarchyService segmentHierarchyService, IRaCurrentDocumentService currentDocumentService)
        {
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _segmentHierarchyService = segmentHierarchyService;
            _currentDocumentService = currentDocumentService;

            InitializeValidationRules();
        }

        private void InitializeValidationRules()
        {
            // For strings, NotEmpty also rejects null and whitespace-only values, and the Must
            // check runs last.
            RuleFor((vm) => vm.Name)
                .NotEmpty().WithMessage("Name cannot be empty")
                .NotNull().WithMessage("Name cannot be null")
                .Must(BeUnique).WithMessage("Name should be unique amongst siblings");
        }

        /// <summary>
        /// dialog.Parent is dereferenced without a check, so it must be set before validation runs.
        /// The query's boolean result is returned unchanged.
        /// </summary>
        private bool BeUnique(EditOrCreateNewSegmentItemDialogViewModelBase dialog, string name)
        {
            return _segmentHierarchyService.Execute(new Services.Hierarchy.CommandsAndQueries.CheckSegmentItemNameQuery(_currentDocumentService.CurrentDocument.Id)
            {
                ParentId = dialog.Parent.Id,
                SegmentItemId = dialog.Id,
                SegmentItemName = name
            });
        }
    }
}
