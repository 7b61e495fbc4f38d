/*
 * Builds list containers for a section, then two lookups over a sequence of containers, such as
 * that result. One lookup maps each paragraph to a stack of containers. The other maps each
 * abstract numbering list index to one ListItemContainer.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
	internal interface IListResolutionService
	{
		IReadOnlyCollection<ListContainer> CreateListContainers(Section section);

		IReadOnlyDictionary<Paragraph, Stack<ListContainer>> CreateListContainersByParagraph(
			IEnumerable<ListContainer> listContainers
		);

		IReadOnlyDictionary<AbstractNumberingListIndex, ListItemContainer> CreateListItemContainersByListIndex(
			IEnumerable<ListContainer> listContainers
		);
	}
}
