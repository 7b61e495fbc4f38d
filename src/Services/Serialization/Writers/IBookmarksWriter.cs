/*
 * Writes a document's bookmarks to an XML writer.
 */
using System.Xml;
using Data;

namespace Services.Serialization.Writers
{
    internal interface IBookmarksWriter
    {
        void WriteBookmarks(XmlWriter writer, IRatDocument document);
    }
}
