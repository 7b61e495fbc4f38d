namespace Dialogs.NewDocumentWizard.ViewModels
{
    /// <summary>
    /// A wizard page that decides whether the user may move on to the next tab.
    /// </summary>
    public interface IWizardPage
    {
        /// <summary>
        /// Gets a value indicating whether navigation to next tab is allowed.
        /// </summary>
        bool CanGoToNextTab();
    }
}
