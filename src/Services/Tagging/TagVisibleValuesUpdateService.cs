/*
 * Rewrites the visible text of read-only inline tag anchors so that it matches their current
 * formatted values. UpdateTagVisibleValues looks up each container's anchor bookmark and refreshes
 * the anchor's formatted display and XBRL values through the validation service. When the text
 * differs, it replaces the text inside one document update and recreates the anchor bookmark over
 * the new text. Content bookmarks that straddle the container's edges are removed first and then
 * recreated with their ranges adjusted. Domain events are raised before and after each edit, and
 * once more after all containers are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Common.Events;
using Common.Extensions;
using Common.Styles;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Contracts.Events;
using Services.Contracts.Validation;

namespace Services.Tagging
{
	internal sealed class TagVisibleValuesUpdateService : ITagVisibleValuesUpdateService
	{
		private readonly IValidationService _validationService;

		/// <summary>
		/// The validation service is required, and it is only used to produce formatted values.
		/// </summary>
		public TagVisibleValuesUpdateService(IValidationService validationService)
		{
			Ensure.That(validationService, "validationService").IsNotNull();

			_validationService = validationService;
		}

		public void UpdateTagVisibleValues(IRatDocument document, Document content, Guid segmentId, IEnumerable<string> tagContainerIds)
		{
			Ensure.That(document, "document").IsNotNull();
			Ensure.That(tagContainerIds, "tagContainerIds").IsNotNull();

			// A set of anchor bookmark names, built once so that unknown containers can be skipped
			// cheaply before TryFindBookmark is called.
			ISet<string> anchorBookmarkNames = GetAnchorBookmarkNames(content);

			foreach (var containerId in tagContainerIds)
			{
				Bookmark actualContainer = null;
				var anchorBookmarkName = containerId.GetAnchorBookmarkName();
				// A container is processed only if its anchor bookmark exists; Match also assigns
				// actualContainer, which is used from here on.
				if (!anchorBookmarkNames.Contains(anchorBookmarkName) || !content.TryFindBookmark(anchorBookmarkName).Match(out actualContainer))
				{
					continue;
				}

				var inlineTagAnchor = document.TagAnchors.TryFind(containerId);
				// Anchors that are missing or editable are left alone; only read-only anchors get
				// their text rewritten.
				if (inlineTagAnchor == null || !inlineTagAnchor.IsReadOnly)
				{
					continue;
				}

				// The anchor counts as inside a table when the container's end position lies in a
				// table cell.
				inlineTagAnchor.IsInsideTable = content.GetFromCurrentSubDocument(sd => sd.TryGetTableCell(actualContainer.Range.End.ToInt()) != null);

				// Any formatting exception is swallowed. Whatever formatted values the anchor
				// already holds are then used, and if the display step succeeded before the XBRL
				// step threw, the display value stays updated.
				try
				{
					UpdateFormattedDisplayValue(inlineTagAnchor, document);
					UpdateFormattedXbrlValue(inlineTagAnchor, document);
				}
				catch (Exception)
				{
				}

				string valueToAssign = GetValueToAssign(inlineTagAnchor);

				// If the text already matches, the loop moves on without raising events or editing
				// the document.
				if (content.GetText(actualContainer.Range) == valueToAssign)
				{
					continue;
				}

				DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent(content) {UpdatingAnchorBookmarkId = containerId, UpdatingAnchorBookmarkRange = actualContainer.Range});

				// Empty values become one space, so the inserted text and the recreated bookmark
				// have at least one character.
				if (string.IsNullOrEmpty(valueToAssign))
				{
					valueToAssign = " ";
				}

				var updatedDocument = content.CaretPosition.BeginUpdateDocument();
				// The old offsets are captured before editing, because deleting the text inside
				// UpdateBookmarkValue changes the container's range.
				int oldStart = actualContainer.Range.Start.ToInt();
				int oldEnd = actualContainer.Range.End.ToInt();
				var deletedBookmarksInUpdatingRange = RemoveBookmarksFromUpdatingRange(updatedDocument, actualContainer.Range);

				UpdateBookmarkValue(updatedDocument, actualContainer, oldStart, valueToAssign);

				// The anchor is recreated under its original name, covering exactly the inserted
				// value.
				var updatedBookmark = updatedDocument.Bookmarks.Create(updatedDocument.CreatePosition(oldStart), valueToAssign.Length, anchorBookmarkName);

				RestoreDeletedBookmarks(updatedDocument, deletedBookmarksInUpdatingRange, updatedBookmark, oldEnd);

				content.CaretPosition.EndUpdateDocument(updatedDocument);

				DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent(content));
			}

			// Raised once per call, even when no container was changed.
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent(document, content, segmentId));
		}

		private void UpdateFormattedDisplayValue(ITagAnchor inlineTagAnchor, IRatDocument document)
		{
			inlineTagAnchor.Data.FormattedDisplayValue = _validationService.GetFormattedValue(inlineTagAnchor.Data,
				null,
				document.IsDPMDocument,
				inlineTagAnchor);
		}

		private void UpdateFormattedXbrlValue(ITagAnchor inlineTagAnchor, IRatDocument document)
		{
			// Uses the element name of the first XBRL tag found for the anchor, or an empty string
			// if it has none.
			var elementName = document.XbrlTags.GetTags(inlineTagAnchor.Tags).Select(t => t.ElementName).FirstOrDefault() ?? string.Empty;
			inlineTagAnchor.Data.FormattedXbrlValue = _validationService.GetFormattedValue(inlineTagAnchor.Data,
				(ApplicationTaxonomy)null,
				true,
				elementName,
				document.IsDPMDocument,
				inlineTagAnchor);
		}

		/// <summary>
		/// Falls back to the raw Value when the formatted display value is null or empty.
		/// </summary>
		private static string GetValueToAssign(ITagAnchor inlineTagAnchor)
		{
			if (!string.IsNullOrEmpty(inlineTagAnchor.Data.FormattedDisplayValue))
			{
				return inlineTagAnchor.Data.FormattedDisplayValue;
			}
			return inlineTagAnchor.Data.Value;
		}

		private static ISet<string> GetAnchorBookmarkNames(Document document)
		{
			return document.GetFromCurrentSubDocument(sd => sd.Bookmarks.Where(b => b.IsAnchorBookmark()).Select(b => b.Name).ToHashSet());
		}

		private IDictionary<string, (int rangeStart, int rangeLength)> RemoveBookmarksFromUpdatingRange(SubDocument subDocument,
			DocumentRange updatingRange)
		{
			// Selects content bookmarks that cross one edge of the range or touch it exactly. For
			// range [10,15), bookmarks [10,20) and [5,15) match, while [11,13) matches neither
			// test.
			var updatingRangeBookmarks = subDocument.Bookmarks
				.Where(b => b.IsContentBookmark()
				            && (IsStartIndexAfterRangeStartIndex(b, updatingRange) || IsEndIndexBeforeOrEqualToRangeEndIndex(b, updatingRange)))
				.ToList();

			// Start and length are stored by name so the bookmarks can be recreated after the text
			// changes.
			var bookmarkRangesByName = updatingRangeBookmarks.ToDictionary(b => b.Name, b => (b.Range.Start.ToInt(), b.Range.Length));

			foreach (var bookmark in updatingRangeBookmarks)
			{
				subDocument.Bookmarks.Remove(bookmark);
			}

			return bookmarkRangesByName;
		}

		/// <summary>
		/// True when the bookmark starts inside the range (start inclusive, end exclusive) and ends
		/// at or after the range end.
		/// </summary>
		internal static bool IsStartIndexAfterRangeStartIndex(Bookmark bookmark, DocumentRange range)
		{
			return bookmark.Range.Start >= range.Start && bookmark.Range.End >= range.End && bookmark.Range.Start < range.End;
		}

		/// <summary>
		/// True when the bookmark starts at or before the range start and ends inside it, after the
		/// start and up to and including the end.
		/// </summary>
		internal static bool IsEndIndexBeforeOrEqualToRangeEndIndex(Bookmark bookmark, DocumentRange range)
		{
			return bookmark.Range.Start <= range.Start && bookmark.Range.End <= range.End && bookmark.Range.End > range.Start;
		}

		/// <remarks>
		/// Created bookmark does not keep character properties (is not applied when text is as colorized in the content) or range (is bigger than character sequence) of the original one after <see cref="SubDocument.InsertText(DocumentPosition,string)"/>.
		/// Therefore character properties from the original one are coppied and range is corrected afterward.
		/// </remarks>
		private static void UpdateBookmarkValue(SubDocument subDocument, Bookmark bookmark, int positionIndexToInsert, string valueToAssign)
		{
			var characterProperties = subDocument.BeginUpdateCharacters(bookmark.Range);

			// The old text's character properties are copied into a clone before the range is
			// deleted.
			var bookmarkCharacterStyle = new CharacterStyleClone();
			bookmarkCharacterStyle.CopyCharacterProperties(characterProperties);
			var updatingRangeName = bookmark.Name;

			subDocument.Delete(bookmark.Range);
			// The bookmark is removed only if deleting its text left it in the collection, which
			// frees the name for the recreation in the caller.
			if (subDocument.Bookmarks[updatingRangeName] != null)
			{
				subDocument.Bookmarks.Remove(bookmark);
			}

			var updatedBookmarkRange = subDocument.InsertText(subDocument.CreatePosition(positionIndexToInsert), valueToAssign);

			subDocument.EndUpdateCharacters(characterProperties);
			// The copied properties are applied to the range that InsertText returns.
			characterProperties = subDocument.BeginUpdateCharacters(updatedBookmarkRange);
			characterProperties.CopyCharacterProperties(bookmarkCharacterStyle);

			subDocument.EndUpdateCharacters(characterProperties);
		}

		private static void RestoreDeletedBookmarks(SubDocument subDocument,
			IDictionary<string, (int rangeStart, int rangeLength)> deletedBookmarkRangesByName,
			Bookmark updatedBookmark,
			int selectionEndIndex)
		{
			// The stored offsets are reapplied to the edited document. selectionEndIndex is the
			// container's old end.
			foreach (var (name, (rangeStart, rangeLength)) in deletedBookmarkRangesByName)
			{
				var deletedBookmarkRange = subDocument.CreateRange(rangeStart, rangeLength);
				var newRangeLength = updatedBookmark.Range.Length;
				if (deletedBookmarkRange.Start >= updatedBookmark.Range.Start && deletedBookmarkRange.End.ToInt() >= selectionEndIndex)
				{
					var startPosition = updatedBookmark.Range.Start;
					if (deletedBookmarkRange.Start == updatedBookmark.Range.Start)
					{
						// A bookmark that shared the container's start grows by the change in
						// length. With old [10,15) and new [10,18), a deleted bookmark [10,15)
						// becomes [10,18).
						newRangeLength = deletedBookmarkRange.Length + (updatedBookmark.Range.End.ToInt() - selectionEndIndex);
					}
					else if (deletedBookmarkRange.End.ToInt() - updatedBookmark.Range.End.ToInt() > 0)
					{
						newRangeLength = deletedBookmarkRange.End.ToInt() - updatedBookmark.Range.End.ToInt();
						startPosition = updatedBookmark.Range.End;
					}
					subDocument.Bookmarks.Create(startPosition, newRangeLength, name);
				}
				else
				{
					if (deletedBookmarkRange.End.ToInt() == selectionEndIndex)
					{
						// A bookmark that ended at the old container end is stretched to the new
						// end. With the same example, [5,15) becomes [5,18).
						newRangeLength = deletedBookmarkRange.Length + (updatedBookmark.Range.End.ToInt() - selectionEndIndex);
					}
					else if (updatedBookmark.Range.Start.ToInt() - deletedBookmarkRange.Start.ToInt() > 0)
					{
						newRangeLength = updatedBookmark.Range.Start.ToInt() - deletedBookmarkRange.Start.ToInt();
					}
					subDocument.Bookmarks.Create(deletedBookmarkRange.Start, newRangeLength, name);
				}
			}
		}
	}
}
