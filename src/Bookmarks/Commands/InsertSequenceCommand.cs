/*
 * Inserts a SEQ field at the start of the current selection, built from the sequence dialog's
 * choices, and can bookmark the field's result. The dialog lists every sequence identifier already
 * used in any segment, plus NoteNumber. On confirmation, InsertSequence edits the current
 * sub-document, and all fields are refreshed inside one BeginUpdate/EndUpdate bracket.
 * CreateSequenceCode builds the field code from the identifier (quoted when needed) and a format
 * switch chosen by sequence type and capitalization.
 */
using Bookmarks.Contracts;
using Bookmarks.Enums;
using Bookmarks.Interaction;
using Bookmarks.ViewModels;
using Common.Commands;
using Common.DevExpressExtensions;
using EnsureThat;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using Prism.Interactivity.InteractionRequest;
using Data;
using DevExpress.XtraRichEdit.API.Native;
using Common.Interaction;
using Data.Extensions;
using Common.Extensions;
using SuccincT.Options;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Bookmarks.Commands;

internal sealed class InsertSequenceCommand : AsyncRelayCommand, IInsertSequenceCommand
{
    private readonly IInteractionDialogService _interactionDialogService;
    private readonly Func<InsertSequenceDialogViewModel> _insertSequenceDialogViewModelFactory;
    private readonly ICurrentDocumentService _currentDocumentService;
    private readonly IDocumentEditorState _documentEditorState;

    public InsertSequenceCommand(
        IInteractionDialogService interactionDialogService,
        Func<InsertSequenceDialogViewModel> insertSequenceDialogViewModelFactory,
        ICurrentDocumentService currentDocumentService,
        IDocumentEditorState documentEditorState)
    {
        Ensure.That(interactionDialogService,
            nameof(interactionDialogService)).IsNotNull();
        Ensure.That(insertSequenceDialogViewModelFactory,
            nameof(insertSequenceDialogViewModelFactory)).IsNotNull();
        Ensure.That(currentDocumentService,
            nameof(currentDocumentService)).IsNotNull();
        Ensure.That(documentEditorState,
            nameof(documentEditorState)).IsNotNull();

        _interactionDialogService = interactionDialogService;
        _insertSequenceDialogViewModelFactory = insertSequenceDialogViewModelFactory;
        _currentDocumentService = currentDocumentService;
        _documentEditorState = documentEditorState;

        InitializeDelegates(DoInsertSequence, CanInsertSequence);
    }

    private void DoInsertSequence()
    {
        var interactionRequest =
            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("InsertSequence");
        var document = _currentDocumentService.CurrentDocument;

        interactionRequest.Raise(
            new ConfirmationWithParams
            {
                Title = Properties.Resources.InsertSequenceDialogViewName,
                Content = _insertSequenceDialogViewModelFactory(),
                InteractionParams =
                    new InsertSequenceDialogInteractionParams(GetSequenceFieldNames(document))
            },
            confirmation =>
            {
                if (!confirmation.Confirmed)
                {
                    return;
                }

                document.CurrentSegment.NewContent.BeginUpdate();
                InsertSequence((InsertSequenceDialogViewModel)confirmation.Content);
                document.CurrentSegment.NewContent.UpdateAllFieldsInUiThread(Option<bool>.None());
                document.CurrentSegment.NewContent.EndUpdate();
            });
    }

    /// <summary>
    /// Scans field codes in all segments, keeps those whose trimmed code starts with SEQ in any
    /// letter case, and extracts their identifiers. Duplicates are removed case-sensitively and the
    /// result is sorted with the default string comparer. For example, SEQ Figure \* roman and SEQ
    /// "My Table" give Figure, My Table and NoteNumber.
    /// </summary>
    private static IReadOnlyCollection<string> GetSequenceFieldNames(IRatDocument document)
    {
        return document.GetAllSegmentContents()
            .SelectMany(sc => sc.GetFromDocument(sd => sd.Fields.Select(f => sd.GetText(f.CodeRange)).ToList()))
            .Select(fn => fn.Trim())
            .Where(fn => fn.StartsWith("SEQ", StringComparison.OrdinalIgnoreCase))
            .Select(RetrieveSequenceId)
            .Concat("NoteNumber".Yield())
            .Distinct()
            .OrderBy(fn => fn)
            .ToList();
    }

    /// <summary>
    /// Drops the first three characters and any leading whitespace. A quoted identifier runs to the
    /// next quote or to the end; an unquoted one runs to the first space. SEQ "Table A" \* roman
    /// gives Table A, and a bare SEQ gives an empty identifier.
    /// </summary>
    private static string RetrieveSequenceId(string sequenceField)
    {
        var trimmedField = sequenceField
            .Substring("SEQ".Length)
            .TrimStart(Array.Empty<char>());

        return trimmedField.Any() && trimmedField[0] == '"'
            ? trimmedField.Skip(1).TakeWhile(c => c != '"').ConvertToString()
            : trimmedField.Split(' ')[0];
    }

    private void InsertSequence(InsertSequenceDialogViewModel viewModel)
    {
        var document = _currentDocumentService.CurrentDocument;
        var documentContent = document.CurrentSegment.NewContent;

        documentContent.UpdateCurrentSubDocument(sd =>
        {
            var startPosition = documentContent.Selections.First().Start;
            // Bookmarks starting exactly at the insert position are recorded by name and length
            // and then removed. After the field is created they are recreated at the field's end
            // with their original length, so each begins right after the new field.
            var bookmarks = sd.Bookmarks.Where(b => b.Range.Start == startPosition).ToList();
            var bookmarksToRestore =
                bookmarks.Select(static b => (Name: b.Name, Length: b.Range.Length)).ToList();

            foreach (var bookmark in bookmarks)
            {
                sd.Bookmarks.Remove(bookmark);
            }

            var field = sd.Fields.Create(startPosition, CreateSequenceCode(viewModel));
            // Updated before its Range and ResultRange are read, so the bookmarks below use
            // positions taken after the result is computed.
            field.Update();

            foreach (var (name, bookmarkLength) in bookmarksToRestore)
            {
                sd.Bookmarks.Create(field.Range.End, bookmarkLength, name);
            }

            if (!viewModel.ShouldInsertBookmark)
            {
                return;
            }

            // The optional bookmark spans only the field's result, not its code.
            sd.Bookmarks.Create(field.ResultRange, viewModel.BookmarkName);
        });

        // The return inside the lambda only leaves the lambda, so the flag is checked again before
        // the name is registered in ContentBookmarks under the current segment's id.
        if (!viewModel.ShouldInsertBookmark)
        {
            return;
        }

        document.ContentBookmarks.Add(viewModel.BookmarkName,
            document.CurrentSegment.SegmentId);
    }

    /// <summary>
    /// Joins the parts with spaces and then trims, which drops the trailing space left by an empty
    /// Numerical switch. Figure with Numerical gives SEQ Figure; My Table with Alphabetical and
    /// uppercase gives SEQ "My Table" \* ALPHABETIC.
    /// </summary>
    private static string CreateSequenceCode(InsertSequenceDialogViewModel viewModel)
    {
        var sequenceSwitch = GetSequenceSwitch(viewModel);

        return string.Join(" ", "SEQ", CreateSequenceId(viewModel.SelectedSequenceId), sequenceSwitch).Trim();
    }

    /// <summary>
    /// An identifier that still contains whitespace after trimming is wrapped in double quotes, so
    /// the field code keeps it as one token.
    /// </summary>
    private static string CreateSequenceId(string rawSequenceId)
    {
        var sequenceId = rawSequenceId.Trim();

        return sequenceId.Any(char.IsWhiteSpace) ? $"\"{sequenceId}\"" : sequenceId;
    }

    private static string GetSequenceSwitch(InsertSequenceDialogViewModel vm)
    {
        var rawSwitch = GetRawSwitch(vm.SelectedSequenceType);

        // Uppercasing applies only when the dialog allows a capitalization choice.
        return vm.CanCapitalizationTypeBeChosen &&
               vm.SelectedCapitalizationType == CapitalizationType.UpperCase
            ? rawSwitch.ToUpper()
            : rawSwitch;
    }

    private static string GetRawSwitch(SequenceType sequenceType)
    {
        // Any SequenceType value other than the three handled ones throws.
        return sequenceType switch
        {
            SequenceType.Numerical => string.Empty,
            SequenceType.Alphabetical => @"\* alphabetic",
            SequenceType.RomanNumeral => @"\* roman",
            _ => throw new ArgumentOutOfRangeException($"Unknown '{sequenceType}' sequence type")
        };
    }

    private bool CanInsertSequence()
    {
        return _documentEditorState.IsCurrentSegmentEditable;
    }
}
