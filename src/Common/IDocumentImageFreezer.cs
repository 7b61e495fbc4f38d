/*
 * Takes a Telerik RadDocument and freezes its images in one call.
 */
using Telerik.Windows.Documents.Model;

namespace Common
{
    public interface IDocumentImageFreezer
    {
        void FreezeDocumentImages(RadDocument document);
    }
}
