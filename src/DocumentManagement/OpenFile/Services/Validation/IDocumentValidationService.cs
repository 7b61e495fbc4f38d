/*
 * Contract that returns a yes-or-no validity verdict for a document.
 */
using Data;

namespace DocumentManagement.OpenFile.Services.Validation
{

	internal interface IDocumentValidationService
	{

		bool IsValid(IRatDocument document);

	}

}
