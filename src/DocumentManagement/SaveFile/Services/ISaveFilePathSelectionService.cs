/*
 * Contract that picks the save path for a document, given its type and whether the taxonomy
 * supports the extension.
 */
using Data;

namespace DocumentManagement.SaveFile.Services
{

	internal interface ISaveFilePathSelectionService
	{

		string GetSaveFilePath(
			IRatDocument document, DocumentType documentType, bool doesTaxonomySupportExtension);

	}

}
