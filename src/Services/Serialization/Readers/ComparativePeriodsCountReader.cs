/*
 * Turns the string it is given into the document's comparative period count; int.Parse throws on
 * non-integer text.
 */
using Data;

namespace Services.Serialization.Readers
{
	internal sealed class ComparativePeriodsCountReader
		: RatDocumentStringReaderBase
	{
		protected override void OnSuccess(string parsedValue, IRatDocument document)
		{
			document.ComparativePeriodsCount = int.Parse(parsedValue);
		}
	}
}
