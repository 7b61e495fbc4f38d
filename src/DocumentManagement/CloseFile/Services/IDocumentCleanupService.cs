/*
 * Contract that runs all document-closing cleanup steps in a single call.
 */
namespace DocumentManagement.CloseFile.Services
{

	internal interface IDocumentCleanupService
	{

		void Cleanup();

	}

}
