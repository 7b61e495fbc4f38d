/*
 * Inserts an element at the front or at the back of a document element collection.
 */
using System.Linq;
using Telerik.Windows.Documents.Model;

namespace Common.TelerikExtensions
{
    public static class SpecializedDocumentElementCollectionExtensions
    {
        public static void AddToStart<T>(this SpecializedDocumentElementCollection<T> collection,
            T documentElement) where T : DocumentElement
        {
            // AddBefore is given the current First element as its anchor, and that element exists
            // only when the collection is non-empty. An empty collection takes a plain Add, which
            // puts the element at both ends at once.
            if (collection.Any())
            {
                collection.AddBefore(collection.First, documentElement);
            }
            else
            {
                collection.Add(documentElement);
            }
        }

        public static void AddToEnd<T>(this SpecializedDocumentElementCollection<T> collection,
            T documentElement) where T : DocumentElement
        {
            if (collection.Any())
            {
                collection.AddAfter(collection.Last, documentElement);
            }
            else
            {
                collection.Add(documentElement);
            }
        }
    }
}
