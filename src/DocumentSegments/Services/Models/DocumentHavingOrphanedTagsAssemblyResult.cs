/*
 * Assembly result for a document that assembled with orphaned tag anchors. The status is fixed to
 * Success, and the anchor contexts, which must not be null, are exposed through ToReadOnly as a
 * read-only collection.
 */
using Data;
using Common.Extensions;
using EnsureThat;
using System.Collections.Generic;

namespace DocumentSegments.Services.Models
{
  public sealed class DocumentHavingOrphanedTagsAssemblyResult : DocumentAssemblyResult
  {
    public DocumentHavingOrphanedTagsAssemblyResult(IRatDocument document, IEnumerable<OrphanedTagAnchorContext> orphanedTagAnchorContexts) : base(document, AssembledDocumentStatus.Success)
    {
      Ensure.That(orphanedTagAnchorContexts, nameof(orphanedTagAnchorContexts)).IsNotNull();

      OrphanedTagAnchorContexts = orphanedTagAnchorContexts.ToReadOnly();
    }

    public IReadOnlyCollection<OrphanedTagAnchorContext> OrphanedTagAnchorContexts { get;}
  }
}
