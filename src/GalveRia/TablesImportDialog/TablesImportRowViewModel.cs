/*
 * Exposes one import validation result to the view through read-only properties; the owning dialog
 * view model sets Data and Parent after it resolves an instance from the container.
 */
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using Data;
using Unity;

namespace GalveRia.TablesImportDialog
{
    /// <summary>
    /// One validation message row; the properties return empty strings while Data is null.
    /// </summary>
    public class TablesImportRowViewModel : ViewModel
    {
        private IUnityContainer _container;

        /// <summary>
        /// Assigned after construction, so a binding read before that sees the empty-string
        /// fallbacks.
        /// </summary>
        public TablesImportRowValidationData Data { get; set; }

        public TablesImportViewModel Parent { get; set; }

        public string CellReference {
            get
            { 
                return (Data != null) ? Data.CellReference : string.Empty;
            }
        }

        public string ValidationMessage {
            get
            { 
                return (Data != null) ? Data.ValidationMessage : string.Empty;
            }
        }

        public TablesImportRowViewModel(IUnityContainer container)
        {
            _container = container;
        }
    }
}
