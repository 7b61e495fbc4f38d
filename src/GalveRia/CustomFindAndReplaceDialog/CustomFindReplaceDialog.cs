using Telerik.Windows.Controls.RichTextBoxUI.Dialogs;

namespace GalveRia.CustomFindAndReplaceDialog
{
    /// <summary>
    /// The program's find and replace window over the editor: one instance (MainModule registers
    /// it as a singleton) that drops the previous document's find context when a document opens.
    /// </summary>
    public class CustomFindReplaceDialog : FindReplaceDialog
    {
        public CustomFindReplaceDialog()
        {
            Header = GalveRia.Properties.Resources.CustomFindAndReplaceDialogHeader;
        }

        public void ResetFindDialog()
        {
            DataContext = null;
        }
    }
}
