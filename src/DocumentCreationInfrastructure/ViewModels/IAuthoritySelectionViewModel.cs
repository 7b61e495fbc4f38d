/*
 * Contract for a view model choosing a jurisdiction and authority under a taxonomy root, with
 * change notifications; Initialize supplies the root, editability and optional settings.
 */
using System.ComponentModel;
using Data;
using Data.Interfaces;

namespace DocumentCreationInfrastructure.ViewModels
{
    public interface IAuthoritySelectionViewModel : INotifyPropertyChanged
    {
        TaxonomySelectorItem TaxonomyRoot { get; set; }
        TaxonomySelectorItem SelectedJurisdiction { get; set; }
        TaxonomySelectorItem SelectedAuthority { get; set; }
        void Initialize(TaxonomySelectorItem taxonomyRoot, bool isEditable = true, IAuthorSettings authoritySettings = null);
    }
}
