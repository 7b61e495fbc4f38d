/*
 * Tree node for list items: Parent links upward, and ListItems holds the child items.
 */
using System.Collections.Generic;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
	internal interface IListItem
	{
		IListItem Parent { get; }

		IList<ListItem> ListItems { get; }
	}
}
