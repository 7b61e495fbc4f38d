/*
 * Stores the GUID parsed by the base reader as TemplateReferenceId. When the base reader reports a
 * failure, it is set to null.
 */
using System;
using Data;

namespace Services.Serialization.Readers
{
	internal class TemplateReferenceIdReader : RatDocumentGuidReaderBase
	{
		protected override void OnSuccess(Guid parsedValue, IRatDocument document)
		{
			document.TemplateReferenceId = parsedValue;
		}

		protected override void OnFailure(IRatDocument document)
		{
			document.TemplateReferenceId = default(Guid?);
		}
	}
}
