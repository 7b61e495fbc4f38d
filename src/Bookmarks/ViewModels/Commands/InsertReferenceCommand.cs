/*
 * Command that turns a payload of document id, reference name and reference data into a
 * service-level insert command and executes it through the document references service. The
 * payload struct checks only that the document id is not empty.
 */
using System;
using Bookmarks.Services;
using Bookmarks.Services.CommandsAndQueries;
using Common.Commands;
using EnsureThat;

namespace Bookmarks.ViewModels.Commands;

internal sealed class InsertReferenceCommand : AsyncRelayCommand<InsertReferenceCommandPayload>, IInsertReferenceCommand
{
    private readonly IDocumentReferencesService _documentReferencesService;

    public InsertReferenceCommand(IDocumentReferencesService documentReferencesService)
    {
        Ensure.That(documentReferencesService, "documentReferencesService").IsNotNull();

        _documentReferencesService = documentReferencesService;

        InitializeDelegates(DoInsertReference);
    }

    private void DoInsertReference(InsertReferenceCommandPayload payload)
    {
        // The service command is fully qualified because it has the same simple name as this
        // class.
        _documentReferencesService.Execute(new Bookmarks.Services.CommandsAndQueries.InsertReferenceCommand(payload.DocumentId, payload.ReferenceName, payload.ReferenceData));
    }
}

internal struct InsertReferenceCommandPayload
{
    public InsertReferenceCommandPayload(Guid documentId, string referenceName, ReferenceData referenceData)
    {
        // An empty Guid is rejected here; the reference name and reference data are stored without
        // checks.
        Ensure.That(documentId, nameof(documentId)).IsNotEmpty();

        DocumentId = documentId;
        ReferenceName = referenceName;
        ReferenceData = referenceData;
    }

    public Guid DocumentId { get; }
    public string ReferenceName { get; }
    public ReferenceData ReferenceData { get; }
}
