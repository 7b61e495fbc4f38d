/*
 * Selects tag anchors by id asynchronously, optionally also locating them, for either a collection
 * of ids or a single id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services.Presentation.Contracts
{
    public interface IDocumentTagAnchorPositionService
    {
        Task SelectAsync(IReadOnlyCollection<string> anchorIds);

        Task SelectAndLocateAsync(IReadOnlyCollection<string> anchorIds);

        Task SelectAndLocateAsync(string anchorId);
    }
}
