/*
 * View model behind one message box: it holds the text, button set and icon, and records which
 * button the user chose. The constructor picks a starting result from the button set and the
 * confirmation flag. Each command overwrites that result and then closes the dialog through the
 * base class, so MessageBoxResult keeps the starting value only if the dialog is closed some other
 * way.
 */
using EnsureThat;
using Common.Interaction;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Input;

namespace Services.Application.MessageService
{
    internal sealed class MessageBoxDialogViewModel : NotificationDialogViewModelBase
    {
        public MessageBoxDialogViewModel(string text, MessageBoxButton button, MessageBoxImage icon, bool isConfirmationDefault)
        {
            // Text must be non-null and contain at least one non-whitespace character, or
            // construction throws.
            Ensure.That(text, nameof(text)).IsNotNullOrWhiteSpace();

            Text = text;
            Button = button;
            Icon = icon;
            IsConfirmationDefault = isConfirmationDefault;
            MessageBoxResult = GetDefaultMessageBoxResult();

            YesCommand = new RelayCommand(DoYes);
            NoCommand = new RelayCommand(DoNo);
            OkCommand = new RelayCommand(DoOk);
            CancelCommand = new RelayCommand(DoCancel);
        }

        public string Text { get; }

        public MessageBoxButton Button { get; }

        public MessageBoxImage Icon { get; }

        public bool IsConfirmationDefault { get; }

        public MessageBoxResult MessageBoxResult { get; private set; }

        public ICommand YesCommand { get; }

        public ICommand NoCommand { get; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Only OKCancel and YesNo get a real default; for example, OK with IsConfirmationDefault
        /// true still yields None, and so does YesNoCancel.
        /// </summary>
        private MessageBoxResult GetDefaultMessageBoxResult()
        {
            switch (Button)
            {
                case MessageBoxButton.OKCancel:
                    return IsConfirmationDefault ? MessageBoxResult.OK : MessageBoxResult.Cancel;
                case MessageBoxButton.YesNo:
                    return IsConfirmationDefault ? MessageBoxResult.Yes : MessageBoxResult.No;
                default:
                    return MessageBoxResult.None;
            }
        }

        /// <summary>
        /// Each command sets the result before DoClose, so anything that reads MessageBoxResult
        /// after the dialog closes sees the button that was pressed.
        /// </summary>
        private void DoYes()
        {
            MessageBoxResult = MessageBoxResult.Yes;
            DoClose();
        }

        private void DoNo()
        {
            MessageBoxResult = MessageBoxResult.No;
            DoClose();
        }

        private void DoOk()
        {
            MessageBoxResult = MessageBoxResult.OK;
            DoClose();
        }

        private void DoCancel()
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            DoClose();
        }
    }
}
