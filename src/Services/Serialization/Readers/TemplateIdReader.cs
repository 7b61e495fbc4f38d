/*
 * Stores the GUID parsed by the base reader as the document's TemplateId.
 */
using System;
using Data;

namespace Services.Serialization.Readers
{
	internal sealed class TemplateIdReader : RatDocumentGuidReaderBase
	{
		protected override void OnSuccess(Guid parsedValue, IRatDocument document)
		{
			document.TemplateId = parsedValue;
		}
	}
}
