/*
 * Clones a Telerik RadDocument.
 */
using Telerik.Windows.Documents.Model;

namespace Data.Interfaces
{
    public interface IRadDocumentFactory
    {
        RadDocument Clone(RadDocument document);
    }
}
