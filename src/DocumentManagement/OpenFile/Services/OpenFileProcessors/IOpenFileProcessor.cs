/*
 * Contract for one step applied to a document opened from a path.
 */
using Data;

namespace DocumentManagement.OpenFile.Services.OpenFileProcessors
{

	internal interface IOpenFileProcessor
	{

		void Process(IRatDocument document, string filePath);

	}

}
