namespace Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels
{
    using System.Collections.Generic;

    using Common.ViewModelInfrastructure;

    using EnsureThat;

    using Unity;

    /// <summary>
    ///     Represents view model of the <see cref="DefaultsPageView" /> for free format based document.
    /// </summary>
    public class FreeFormatDefaultsPageViewModel : DefaultsPageViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FreeFormatDefaultsPageViewModel"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        public FreeFormatDefaultsPageViewModel(IUnityContainer unityContainer)
        {
            // The container must be given, because the only part of the page is resolved from it.
            Ensure.That(unityContainer, nameof(unityContainer)).IsNotNull();

            // One part only: the free format defaults view model, resolved new for each page.
            Parts = new List<ValidatableViewModel>
                        {
                            unityContainer.Resolve<FreeFormatDefaultsViewModel>(),
                        };
        }
    }
}
