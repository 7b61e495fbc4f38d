/*
 * String name constant for the message box dialog.
 */
namespace Services.Application.Contracts
{
    public static class InteractionDialogNames
    {
        public const string MessageBoxDialogName = "MessageBoxDialog";
    }
}
