/*
 * View model for the dialog shown when a file to open is locked. It records the user's choice in
 * OpenLockedFileActionResult before closing. Try again and confirm both close through the base
 * confirm path and record TryAgain and CopyFile respectively; cancel records Cancel.
 */
using System.IO;
using System.Windows.Input;
using Common.Commands;
using Common.Interaction;
using DocumentManagement.Properties;
using EnsureThat;

namespace DocumentManagement.OpenFile.ViewModels
{
    internal sealed class OpenLockedFileActionDialogViewModel : ConfirmationDialogViewModelBase
    {
        private readonly string _filePath;

        public OpenLockedFileActionDialogViewModel(string filePath)
        {
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();

            _filePath = filePath;

            ChooseTryAgainCommand = new AsyncRelayCommand(DoChooseTryAgain);
        }

        public ICommand ChooseTryAgainCommand { get; }

        /// <summary>
        /// Shows only the file name, so "C:\Docs\plan.rad" appears as "plan.rad" followed by the
        /// locked-file text.
        /// </summary>
        public string Message => Path.GetFileName(_filePath) + " " + Resources.OpenFileCommandFileIsLockedMessage;

        private void DoChooseTryAgain()
        {
            OpenLockedFileActionResult = OpenLockedFileActionResult.TryAgain;

            // Calls the base method rather than the override, so the TryAgain result is not
            // replaced by CopyFile.
            base.DoConfirm();
        }

        public OpenLockedFileActionResult OpenLockedFileActionResult { get; private set; }

        protected override void DoConfirm()
        {
            OpenLockedFileActionResult = OpenLockedFileActionResult.CopyFile;

            base.DoConfirm();
        }

        protected override void DoCancel()
        {
            OpenLockedFileActionResult = OpenLockedFileActionResult.Cancel;

            base.DoCancel();
        }
    }
}
