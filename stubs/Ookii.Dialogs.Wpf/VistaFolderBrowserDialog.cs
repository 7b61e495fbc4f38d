// Stands in for Ookii.Dialogs.Wpf's VistaFolderBrowserDialog (not served by any registry here):
// a plain stand-in that opens the framework's own folder browser instead of the Vista-style one.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; } = string.Empty;

        /// <summary>True when a folder was picked (now in SelectedPath), false when cancelled.</summary>
        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = SelectedPath })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
