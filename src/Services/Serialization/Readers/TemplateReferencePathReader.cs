/*
 * Copies the element's string into TemplateReferencePath. When the base reader reports a failure,
 * it is set to an empty string rather than null.
 */
using Data;

namespace Services.Serialization.Readers
{
	internal sealed class TemplateReferencePathReader : RatDocumentStringReaderBase
	{
		protected override void OnSuccess(string parsedValue, IRatDocument document)
		{
			document.TemplateReferencePath = parsedValue;
		}

		protected override void OnFailure(IRatDocument document)
		{
			document.TemplateReferencePath = string.Empty;
		}
	}
}
