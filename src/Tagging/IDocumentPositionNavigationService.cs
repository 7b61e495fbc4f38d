/*
 * Declares navigation over Telerik document positions: two boolean moves and a boundary search
 * steered by two caller-supplied position delegates.
 */
namespace Tagging
{
	using System;

	using Telerik.Windows.Documents;

	internal interface IDocumentPositionNavigationService
	{
		bool MoveToNewStartPosition(DocumentPosition startPosition);

		bool MoveToNewEndPosition(DocumentPosition endPosition);

		DocumentPosition SearchTextBoundary(
			DocumentPosition position,
			Func<DocumentPosition, bool> canTextBeParsed,
			Func<DocumentPosition, bool> movePositionToEnlargeSelection);
	}
}
