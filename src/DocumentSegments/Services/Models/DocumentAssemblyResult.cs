/*
 * Pairs an assembled document, which must not be null, with the status of its assembly; the status
 * is stored as given.
 */
using Data;
using EnsureThat;


namespace DocumentSegments.Services.Models
{
  public class DocumentAssemblyResult
  {
    public DocumentAssemblyResult(IRatDocument document, AssembledDocumentStatus status)
    {
      Ensure.That(document, nameof(document)).IsNotNull();

      Document = document;
      Status = status;
    }

    public IRatDocument Document { get;}
    public AssembledDocumentStatus Status { get; }
  }
}
