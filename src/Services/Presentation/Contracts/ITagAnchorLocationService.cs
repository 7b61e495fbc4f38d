/*
 * Locates a single tag anchor from its scroll selection data.
 */
using Data;

namespace Services.Presentation.Contracts
{
    public interface ITagAnchorLocationService
    {
        void Locate(ScrollSelectionData first);
    }
}
