/*
 * Holds the view name string for the filing indicators management dialog.
 */
namespace FixedFormatTables.Contracts
{
    public static class ViewNames
    {
        public const string ManageFilingIndicatorsDialogViewName = "ManageFilingIndicatorsDialogView";
    }
}
