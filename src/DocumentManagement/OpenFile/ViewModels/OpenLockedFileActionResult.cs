/*
 * The choices offered when a file being opened is locked.
 */
namespace DocumentManagement.OpenFile.ViewModels
{

	internal enum OpenLockedFileActionResult
	{

		CopyFile,
		TryAgain,
		Cancel

	}

}
