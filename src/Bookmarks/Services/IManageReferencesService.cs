/*
 * Contract for editing references in a document: inserting, removing and moving bookmarks, and
 * inserting note numbers, cross-references and hyperlinks.
 */
using Bookmarks.Contracts;

namespace Bookmarks.Services
{
    internal interface IManageReferencesService
    {
        void InsertBookmarkInCurrentSelection(string name);

        void RemoveBookmark(string name);

        void MoveBookmark(string name);

        void InsertNoteNumber(string noteName);

        void InsertCrossReference(string bookmarkName, string fieldType);

        void InsertHyperlink(string displayText, string address, string targetFrame,
            int startPosition, int selectionLength, HyperlinkAddressType addressType);
    }
}
