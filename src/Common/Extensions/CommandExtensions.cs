/*
 * Runs a command only when CanExecute allows it for the same parameter, so callers can skip that
 * check.
 */
namespace Common.Extensions
{
    using System.Windows.Input;

    using EnsureThat;

    public static class CommandExtensions
    {
        public static void SafelyExecute(this ICommand command)
        {
            SafelyExecute(command, null);
        }

        public static void SafelyExecute(this ICommand command, object parameter)
        {
            // A null command is rejected here, before CanExecute is called.
            command.Ensure(nameof(command)).IsNotNull();

            if (!command.CanExecute(parameter))
            {
                return;
            }

            command.Execute(parameter);
        }
    }
}
