/*
 * Loads every reference of a document into an attached container as view models. Attach must be
 * called before the command executes, otherwise execution throws. Each load clears the container
 * and then refills it from the query results.
 */
using System;
using System.Linq;
using Bookmarks.Services;
using Bookmarks.Services.CommandsAndQueries;
using Common.Commands;
using EnsureThat;

namespace Bookmarks.ViewModels.Commands;

internal sealed class LoadReferencesCommand : AsyncRelayCommand<Guid>, ILoadReferencesCommand
{
    private readonly IDocumentReferencesService _documentReferencesService;
    private IReferenceContainer _referenceContainer;

    // ReSharper disable once UnusedMember.Global
    public LoadReferencesCommand(IDocumentReferencesService documentReferencesService)
    {
        Ensure.That(documentReferencesService, "documentReferencesService").IsNotNull();

        _documentReferencesService = documentReferencesService;

        InitializeDelegates(DoLoadReferences);
    }

    public void Attach(IReferenceContainer referenceContainer)
    {
        Ensure.That(referenceContainer, "referenceContainer").IsNotNull();

        _referenceContainer = referenceContainer;
    }

    private void DoLoadReferences(Guid documentId)
    {
        // Executing before Attach throws an InvalidOperationException instead of a null
        // dereference.
        Ensure.That(_referenceContainer, string.Empty)
            .IsNotNull(t => t.Custom(p => new InvalidOperationException("You need to attach IReferenceContainer first")));

        var references = _documentReferencesService.Execute(new GetAllReferencesQuery(documentId));

        // Clearing first makes repeated loads replace the list rather than append duplicates.
        _referenceContainer.References.Clear();
        // The display text joins segment and reference names, so segment "Intro" with reference
        // "Fig1" shows "Intro - Fig1". The location combines the segment position and the bookmark
        // position.
        foreach (var reference in references.Select(r => new ReferenceViewModel(r.Id, r.Name, r.OriginalName, $"{r.SegmentName} - {r.Name}", r.Type, r.IsHidden,
                     new BookmarkLocationViewModel(r.SegmentPosition, r.BookmarkPosition), r.SegmentId)))
        {
            _referenceContainer.References.Add(reference);
        }
    }
}
