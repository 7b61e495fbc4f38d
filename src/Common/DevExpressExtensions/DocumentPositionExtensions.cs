/*
 * Reads a value from the sub-document containing a position, pairing BeginUpdateDocument with
 * EndUpdateDocument. Unlike GetFromCurrentSubDocument, it runs on the calling thread.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace Common.DevExpressExtensions
{
    public static class DocumentPositionExtensions
    {
        public static T GetFromSubDocument<T>(this DocumentPosition position, System.Func<SubDocument, T> get)
        {
            var subDocument = position.BeginUpdateDocument();
            var result = get(subDocument);
            position.EndUpdateDocument(subDocument);
            return result;
        }
    }
}
