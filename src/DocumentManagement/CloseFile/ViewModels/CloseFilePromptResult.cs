/*
 * The three answers the user can give to the save-before-closing prompt.
 */
namespace DocumentManagement.CloseFile.ViewModels
{

	internal enum CloseFilePromptResult
	{

		Save,
		DontSave,
		Cancel

	}

}
