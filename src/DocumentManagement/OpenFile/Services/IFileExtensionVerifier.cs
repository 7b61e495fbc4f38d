/*
 * Contract that tells whether a path has a supported file extension.
 */
namespace DocumentManagement.OpenFile.Services
{

	internal interface IFileExtensionVerifier
	{

		bool HasSupportedExtension(string path);

	}

}
