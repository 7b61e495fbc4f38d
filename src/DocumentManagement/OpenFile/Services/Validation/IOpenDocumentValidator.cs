/*
 * Contract that validates an opened document and returns a detailed validation result.
 */
using Data;

namespace DocumentManagement.OpenFile.Services.Validation
{

	internal interface IOpenDocumentValidator
	{

		OpenDocumentValidationResult Validate(IRatDocument document);

	}

}
