/*
 * Validates a bookmark name in the manage-bookmarks dialog against a name format and the supplied
 * sequence of existing bookmark names. The sequence is kept as given and enumerated on each
 * uniqueness check.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using EnsureThat;
using Bookmarks.Properties;

namespace Bookmarks.ViewModels.Validators
{
    internal class ManageBookmarksDialogViewModelValidator : AbstractValidator<ManageBookmarksDialogViewModel>
    {
        private readonly IEnumerable<string> _bookmarkNames;

        public ManageBookmarksDialogViewModelValidator(IEnumerable<string> bookmarkNames) 
        {
            _bookmarkNames = bookmarkNames;

            RuleFor(vm => vm.BookmarkName)
                .Must(BeValidBookmarkName)
                    .WithMessage(Resources.ManageBookmarksDialogViewEnterBookmarkNameErrorMessage)
                .Must(BeUniqueBookmarkName)
                    .WithMessage(Resources.ManageBookmarksDialogViewEnterUniqueBookmarkNameErrorMessage);
        }

        private static bool BeValidBookmarkName(string name)
        {
            // A letter must come first, followed only by letters or digits: "Intro2" passes, while
            // "2Intro" and "my_mark" fail.
            return !string.IsNullOrWhiteSpace(name) &&
                   char.IsLetter(name[0]) &&
                   name.All(char.IsLetterOrDigit);
        }

        private bool BeUniqueBookmarkName(ManageBookmarksDialogViewModel viewModel, string name)
        {
            // The comparison ignores case, so "intro" clashes with an existing "Intro".
            return _bookmarkNames.All(bn => !string.Equals(bn, name, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
