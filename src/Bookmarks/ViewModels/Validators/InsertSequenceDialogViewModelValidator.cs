/*
 * Checks the insert-sequence dialog's input with FluentValidation. The sequence ID must start with
 * a letter or digit, contain only letters, digits and whitespace, and be at most 40 characters.
 * The bookmark name is checked only when ShouldInsertBookmark is set. It must start with a letter,
 * contain only letters and digits, be at most 40 characters, and not match a bookmark already in
 * the current document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bookmarks.Properties;
using Data;
using EnsureThat;
using FluentValidation;
using global::Services.Contracts.CurrentDocument;

namespace Bookmarks.ViewModels.Validators
{
    internal sealed class InsertSequenceDialogViewModelValidator : AbstractValidator<InsertSequenceDialogViewModel>
    {
        private const int _maxBookmarkNameLength = 40;

        private static readonly string SequenceIdLengthErrorMessage = string.Format(
            Resources.InsertSequenceDialogViewEnterSequenceIdOfValidLengthErrorMessage,
            _maxBookmarkNameLength);

        private static readonly string BookmarkNameLengthErrorMessage = string.Format(
            Resources.ManageBookmarksDialogViewEnterBookmarkNameOfValidLengthErrorMessage,
            _maxBookmarkNameLength);

        private readonly ISet<string> _bookmarkNames;

        public InsertSequenceDialogViewModelValidator(ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService).IsNotNull();

             // The existing names are read once, when the validator is constructed.
             _bookmarkNames = currentDocumentService.CurrentDocument.ContentBookmarks.GetExistingBookmarks();

            RuleFor(vm => vm.SelectedSequenceId)
                .Must(BeValidSequenceId).WithMessage(Resources.InsertSequenceDialogViewEnterSequenceIdErrorMessage)
                .MaximumLength(_maxBookmarkNameLength).WithMessage(SequenceIdLengthErrorMessage);

            // A trailing When applies by default to every preceding check in the rule, so all
            // three bookmark checks are skipped while ShouldInsertBookmark is false.
            RuleFor(vm => vm.BookmarkName)
                .Must(BeValidBookmarkName)
                    .WithMessage(Resources.ManageBookmarksDialogViewEnterBookmarkNameErrorMessage)
                .MaximumLength(_maxBookmarkNameLength).WithMessage(BookmarkNameLengthErrorMessage)
                .Must(BeUniqueBookmarkName)
                    .WithMessage(Resources.ManageBookmarksDialogViewEnterUniqueBookmarkNameErrorMessage)
                    .When(vm => vm.ShouldInsertBookmark);
        }

        /// <summary>
        /// E.g. "Figure 1" passes, " Figure" fails on its first character, and "Fig-1" fails on the
        /// hyphen; a null or blank ID fails.
        /// </summary>
        private static bool BeValidSequenceId(string id)
        {
            if (string.IsNullOrWhiteSpace(id) || !char.IsLetterOrDigit(id[0]))
            {
                return false;
            }

            return id.All(ch => char.IsLetterOrDigit(ch) || char.IsWhiteSpace(ch));
        }

        /// <summary>
        /// E.g. "Table1" passes, while "1Table" and "My Table" fail.
        /// </summary>
        private static bool BeValidBookmarkName(string name)
        {
            return !string.IsNullOrWhiteSpace(name)
                   && char.IsLetter(name[0])
                   && name.All(char.IsLetterOrDigit);
        }

        private bool BeUniqueBookmarkName(string name)
        {
            return !_bookmarkNames.Contains(name);
        }
    }
}
