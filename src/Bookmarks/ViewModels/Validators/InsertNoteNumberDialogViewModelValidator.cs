/*
 * Validates the note name typed in the insert-note-number dialog. The name must be well formed,
 * and once it is prefixed and normalized it must not clash with a bookmark in the current
 * document. The document's bookmark names are read once, when the validator is built.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using EnsureThat;
using Common.Helpers;
using Bookmarks.Properties;
using Services.Contracts.CurrentDocument;

namespace Bookmarks.ViewModels.Validators
{
    internal sealed class InsertNoteNumberDialogViewModelValidator : AbstractValidator<InsertNoteNumberDialogViewModel>
    {
        private readonly ISet<string> _bookmarkNames;

        public InsertNoteNumberDialogViewModelValidator(ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _bookmarkNames = currentDocumentService.CurrentDocument.ContentBookmarks.GetAllBookmarks();

            RuleFor(vm => vm.NoteName)
                .Must(BeValidNoteName)
                    .WithMessage(Resources.InsertNoteNumberDialogViewEnterNoteNameErrorMessage)
                .Must(BeUniqueNoteName)
                    .WithMessage(Resources.InsertNoteNumberDialogViewEnterUniqueNoteNameErrorMessage);
        }

        private static bool BeValidNoteName(string name)
        {
            // Example: "Note 2" passes, while " Note" fails on its first character and "Note-2"
            // fails on the hyphen.
            return !string.IsNullOrWhiteSpace(name) &&
                   char.IsLetterOrDigit(name[0]) &&
                   name.All(ch => char.IsLetterOrDigit(ch) || char.IsWhiteSpace(ch));
        }

        private bool BeUniqueNoteName(InsertNoteNumberDialogViewModel viewModel, string name)
        {
            // Null is left to the format rule, which already fails it, so only one message shows.
            if (name == null)
            {
                return true;
            }

            // " My note " becomes NotePrefix followed by "My_note": it is trimmed, spaces become
            // underscores, and the result is looked up among the stored bookmark names.
            string noteName = NoteNameHelper.NotePrefix + name.Trim().Replace(' ', '_');
            return !_bookmarkNames.Contains(noteName);
        }
    }
}
