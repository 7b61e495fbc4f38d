/*
 * Reads a document's bookmark sections in a fixed sibling order: Bookmarks, then an optional
 * AnchorBookmarks, then an optional SuppressionBookmarks. Each child of a section becomes a pair
 * of its Guid Id and its Segment entries, which is added to the matching document collection. An
 * empty section element is stepped over with a single Read, so the reader sits on the next sibling
 * before that sibling's name is checked.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Data;

namespace Services.Serialization.Readers
{
	internal sealed class BookmarksReader
		: RatDocumentReaderBase
	{
		protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
		{
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Read();
			}
			else
			{
				document.ContentBookmarks.AddRange(xmlReader.ReadChildren(
					"Bookmarks",
					r => ReadSegment(r, b => b.GetAttribute("Name"))));
			}

			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Read();
			}

			if (xmlReader.Name == "AnchorBookmarks")
			{
				document.AnchorBookmarks.AddRange(xmlReader.ReadChildren(
					"AnchorBookmarks",
					r => ReadSegment(r, b => b.GetAttribute("Name"))));
			}

			// An empty element at this point is stepped over, and reading ends without checking
			// its name.
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Read();
				return;
			}

			if (xmlReader.Name == "SuppressionBookmarks")
			{
				document.SuppressionBookmarks.AddRange(xmlReader.ReadChildren("SuppressionBookmarks",
				                                                              r => ReadSegment(r, ReadSuppressionBookmarkInfo)));
			}
		}

		/// <summary>
		/// new Guid throws when the Id attribute is missing or is not a GUID.
		/// </summary>
		private static KeyValuePair<Guid, IEnumerable<T>> ReadSegment<T>(XmlTextReader reader, Func<XmlTextReader, T> read)
		{
			return new KeyValuePair<Guid, IEnumerable<T>>(
				new Guid(reader.GetAttribute("Id")),
				reader.ReadChildren("Segment", read));
		}

		private static SuppressionBookmarkInfo ReadSuppressionBookmarkInfo(XmlTextReader reader)
		{
			var bookmarkName = reader.GetAttribute("BookmarkName");
			var suppressionType = EnumHelper.ToEnum<ContentSuppressionType>(reader.GetAttribute("ContentSuppressionType"));
			var suppressionConditionType = EnumHelper.ToEnum<SuppressionConditionType>(reader.GetAttribute("SuppressionConditionType"));
			var ruleId = reader.TryGetAttributeGuidValue("RuleId");

			// The constructor takes the condition type before the suppression type, which is the
			// reverse of the order they are read above.
			return new SuppressionBookmarkInfo(bookmarkName, suppressionConditionType, suppressionType, ruleId);
		}
	}
}
