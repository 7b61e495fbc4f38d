/*
 * Supplies the wizard's entity page: a header from resources and a single part, an EntityViewModel
 * resolved from the Unity container, which holds the page's entity fields.
 */
using System.Collections.Generic;
using EnsureThat;
using Unity;

namespace Dialogs.NewDocumentWizard.ViewModels.EntityPageViewModels
{
    public class EntityPageViewModel : WizardPageBaseViewModel
    {
        public override string Header => Properties.Resources.EntityPageName;

        public EntityPageViewModel(IUnityContainer unityContainer)
        {
            // The container is checked before Resolve so a missing container fails here.
            Ensure.That(unityContainer, nameof(unityContainer)).IsNotNull();
            Parts = new List<Common.ViewModelInfrastructure.ValidatableViewModel>
            {
                unityContainer.Resolve<EntityViewModel>()
            };
        }
    }
}
