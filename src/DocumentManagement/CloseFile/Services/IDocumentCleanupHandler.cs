/*
 * Contract for one step that runs while the current document is being closed.
 */
namespace DocumentManagement.CloseFile.Services
{

	internal interface IDocumentCleanupHandler
	{

		void Cleanup();

	}

}
