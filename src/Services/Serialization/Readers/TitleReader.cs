/*
 * Copies the string read by the base reader into the document's Title.
 */
using Data;

namespace Services.Serialization.Readers
{
	internal sealed class TitleReader : RatDocumentStringReaderBase
	{
		protected override void OnSuccess(string parsedValue, IRatDocument document)
		{
			document.Title = parsedValue;
		}
	}
}
