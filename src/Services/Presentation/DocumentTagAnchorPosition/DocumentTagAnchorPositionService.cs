/*
 * Routes tag anchor selection requests to one of two implementations, chosen by the current
 * document. Documents whose IsDPMDocument flag is set go to the fixed implementation, all others
 * to the free one. The choice is made again on every call and never cached, so it follows changes
 * of the current document. When no document is open, each request completes at once as a no-op.
 * The single-id overload wraps the id in a one-element list and then takes the same path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;

namespace Services.Presentation.DocumentTagAnchorPosition
{
   internal sealed class DocumentTagAnchorPositionService : IDocumentTagAnchorPositionService
   {
      private readonly ICurrentDocumentService _currentDocumentService;
      private readonly IFixedDocumentTagAnchorPositionService _fixedDocumentTagAnchorPositionService;
      private readonly IFreeDocumentTagAnchorPositionService _freeDocumentTagAnchorPositionService;

      public DocumentTagAnchorPositionService(
         ICurrentDocumentService currentDocumentService,
         IFixedDocumentTagAnchorPositionService fixedDocumentTagAnchorPositionService,
         IFreeDocumentTagAnchorPositionService freeDocumentTagAnchorPositionService)
      {
         Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
         Ensure.That(fixedDocumentTagAnchorPositionService, nameof(fixedDocumentTagAnchorPositionService)).IsNotNull();
         Ensure.That(freeDocumentTagAnchorPositionService, nameof(freeDocumentTagAnchorPositionService)).IsNotNull();

         _currentDocumentService = currentDocumentService;
         _fixedDocumentTagAnchorPositionService = fixedDocumentTagAnchorPositionService;
         _freeDocumentTagAnchorPositionService = freeDocumentTagAnchorPositionService;
      }

      public Task SelectAsync(IReadOnlyCollection<string> anchorIds)
      {
         var documentTagAnchorPositionServiceImplementation = TryGetCurrentDocumentTagAnchorPositionServiceImplementation();
         // With no current document there is nothing to select in. An already completed task is
         // returned instead of null, so callers can still await the result.
         if (documentTagAnchorPositionServiceImplementation == null)
            return Task.FromResult(0);

         return documentTagAnchorPositionServiceImplementation.SelectAsync(anchorIds);
      }

      public Task SelectAndLocateAsync(IReadOnlyCollection<string> anchorIds)
      {
         var documentTagAnchorPositionServiceImplementation = TryGetCurrentDocumentTagAnchorPositionServiceImplementation();
         if (documentTagAnchorPositionServiceImplementation == null)
            return Task.FromResult(0);

         return documentTagAnchorPositionServiceImplementation.SelectAndLocateAsync(anchorIds);
      }

      public Task SelectAndLocateAsync(string anchorId)
      {
         // A null id is still wrapped, which gives a one-element list holding null.
         return SelectAndLocateAsync(new List<string> {anchorId});
      }

      private IDocumentTagAnchorPositionService TryGetCurrentDocumentTagAnchorPositionServiceImplementation()
      {
         // A null result here is the signal that both public methods turn into a completed no-op
         // task.
         if (_currentDocumentService.CurrentDocument == null)
            return null;

         // The casts give both branches of the conditional the same type.
         return _currentDocumentService.CurrentDocument.IsDPMDocument ?
            (IDocumentTagAnchorPositionService) _fixedDocumentTagAnchorPositionService :
            (IDocumentTagAnchorPositionService) _freeDocumentTagAnchorPositionService;
      }
   }
}
