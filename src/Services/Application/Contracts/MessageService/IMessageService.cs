/*
 * Declares message boxes for errors, information, warnings and questions, with captioned
 * overloads. Question variants return the WPF MessageBoxResult and take an isConfirmationDefault
 * flag that is false unless given.
 */
using System.Windows;


namespace Services.Application.Contracts.MessageService
{
    public interface IMessageService
    {
        void ShowError(string message);

        /// <summary>
        /// Every method has a captioned overload except ShowErrorQuestion, which has only this
        /// uncaptioned form.
        /// </summary>
        MessageBoxResult ShowErrorQuestion(string message, bool isConfirmationDefault = false);

        void ShowInformation(string message);

        MessageBoxResult ShowQuestion(string message, bool isConfirmationDefault = false);

        void ShowWarning(string message);

        MessageBoxResult ShowWarningQuestion(string message, bool isConfirmationDefault = false);

        MessageBoxResult ShowYesNoWarningQuestion(string message, bool isConfirmationDefault = false);

        void ShowError(string message, string caption);

        void ShowInformation(string message, string caption);

        MessageBoxResult ShowQuestion(string message, string caption, bool isConfirmationDefault = false);

        void ShowWarning(string message, string caption);

        MessageBoxResult ShowWarningQuestion(string message, string caption, bool isConfirmationDefault = false);

        MessageBoxResult ShowYesNoWarningQuestion(string message, string caption, bool isConfirmationDefault = false);
    }
}
