/*
 * Defines the insert-hyperlink dialog rules: display text and address must each be non-empty, and
 * each failure has its own localized message. FluentValidation's NotEmpty also rejects
 * whitespace-only strings.
 */
using FluentValidation;
using EnsureThat;
using Bookmarks.Properties;

namespace Bookmarks.ViewModels.Validators
{
    internal class InsertHyperlinkDialogViewModelValidator : AbstractValidator<InsertHyperlinkDialogViewModel>
    {
        public InsertHyperlinkDialogViewModelValidator()
        {
            RuleFor(vm => vm.DisplayText)
                .NotEmpty()
                .WithMessage(Resources.InsertHyperlinkDialogViewModelDisplayTextErrorMessage);

            RuleFor(vm => vm.Address)
                .NotEmpty()
                .WithMessage(Resources.InsertHyperlinkDialogViewModelAddressErrorMessage);
        }
    }
}
