/*
 * Shared string constants: identifiers for separate busy states, one per area such as the main
 * window or wizard, and the default theme name.
 */
namespace Services.Application.Contracts
{
    public static class Constants
    {
        public const string MainBusyStateId = "MainBusyState";

        public const string NewDocumentWizardBusyStateId = "NewDocumentWizardBusyState";

        public const string ApplicationCrashPromptBusyStateId = "ApplicationCrashPromptBusyState";

        public const string DataConnectionManagerBusyStateId = "DataConnectionManagerBusyState";


        public const string DefaultThemeName = "Telerik.Windows.Controls.Office2016Theme";
    }
}
