namespace Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels
{
    using System.Collections.Generic;

    using Unity;

    using EnsureThat;

    using Common.ViewModelInfrastructure;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///     Represents view model of the <see cref="DefaultsPageView" /> for fixed format based document.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public class FixedFormatDefaultsPageViewModel : DefaultsPageViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedFormatDefaultsPageViewModel"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        public FixedFormatDefaultsPageViewModel(IUnityContainer unityContainer)
        {
            // The container is checked first because it is needed to resolve the only part of the
            // page.
            Ensure.That(unityContainer, nameof(unityContainer)).IsNotNull();

            // The page holds exactly one part; each page instance resolves its own defaults view
            // model from the container.
            Parts = new List<ValidatableViewModel>
                        {
                            unityContainer.Resolve<FixedFormatDefaultsViewModel>(),
                        };
        }
    }
}
