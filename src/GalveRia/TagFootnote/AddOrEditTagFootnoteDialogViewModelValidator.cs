/*
 * Rejects an empty footnote in the footnote dialog and reports the resource error message.
 * FluentValidation's NotEmpty also fails null and whitespace-only text.
 */
using FluentValidation;
using GalveRia.Properties;

#pragma warning disable 472

namespace GalveRia.TagFootnote
{
    internal sealed class AddOrEditTagFootnoteDialogViewModelValidator : AbstractValidator<AddOrEditTagFootnoteDialogViewModel>
    {
        public AddOrEditTagFootnoteDialogViewModelValidator()
        {
            RuleFor(vm => vm.Footnote)
                .NotEmpty()
                .WithMessage(Resources.AddOrEditTagFootnoteDialogViewFootnoteErrorMessage);
        }
    }
}
