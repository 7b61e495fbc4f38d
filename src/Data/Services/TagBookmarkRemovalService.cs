using Common.DevExpressExtensions;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using System.Linq;

namespace Data.Services
{
	public static class TagBookmarkRemovalService
	{
		/// <summary>
		///     Removes any TAG bookmarks from document to prevent duplication on opening the new document.
		/// </summary>
		public static void RemoveFromDocument(SubDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			// ToList takes a snapshot first, because removing bookmarks while enumerating the live
			// collection would change it mid-loop.
			foreach (Bookmark bookmark in document.Bookmarks.Where(b => b.IsAnchorBookmark()).ToList())
			{
				document.Bookmarks.Remove(bookmark);
			}
		}
	}
}
