/*
 * Contract that checks, by path, whether a file is compatible for opening.
 */
namespace DocumentManagement.OpenFile.Services
{

	internal interface IFileCompatibilityVerifier
	{

		bool VerifyFileCompatible(string filePath);

	}

}
