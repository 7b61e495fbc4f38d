/*
 * Names used to look up interaction requests for dialogs; CloseFileService looks up the
 * close-prompt name.
 */
namespace DocumentManagement
{

    internal static class InteractionDialogNames
    {

        public const string CloseFilePromptDialogName = "CloseFilePrompt";
        public const string OpenLockedFileActionDialogName =
            "OpenLockedFileAction";

    }

}
