namespace Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels
{
    using Properties;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///     Base view model for defaults page view model classes.
    /// </summary>
    public abstract class DefaultsPageViewModelBase : WizardPageBaseViewModel
    {
        /// <inheritdoc />
        public override String Header => Resources.DefaultsPageName;
    }
}
