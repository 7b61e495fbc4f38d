/*
 * Converts the element's string into a DocumentType through EnumHelper.ToEnum and stores it as the
 * document's Type.
 */
using Common.Helpers;
using Data;
using Data.Extensions;

namespace Services.Serialization.Readers
{
	internal sealed class TypeReader : RatDocumentStringReaderBase
	{
		protected override void OnSuccess(string parsedValue, IRatDocument document)
		{
			document.Type = EnumHelper.ToEnum<DocumentType>(parsedValue);
		}
	}
}
