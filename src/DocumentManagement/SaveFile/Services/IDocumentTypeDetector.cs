/*
 * Contract that works out a document's type from a file path.
 */
using Data;

namespace DocumentManagement.SaveFile.Services
{

	internal interface IDocumentTypeDetector
	{

		DocumentType GetDocumentType(string filePath);

	}

}
