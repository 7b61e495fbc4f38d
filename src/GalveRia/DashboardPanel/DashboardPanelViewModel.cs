/*
 * Holds the object currently shown by the dashboard panel and raises a change notification each
 * time it is set, so views bound to SelectedObject can refresh.
 */
namespace GalveRia.DashboardPanel
{
    using System.ComponentModel;

    using Common.ViewModelInfrastructure;
    using Services;

    using Unity;

    using EnsureThat;

    public class DashboardPanelViewModel : ViewModel
    {
        #region Private Fields

        private IUnityContainer _container;
        private EnterpriseWindowsService _enterpriseService;
        private object _selectedObject;
        #endregion
        #region Public Properties

        public object SelectedObject
        {
            get
            {
                return _selectedObject;
            }
            set
            {
                _selectedObject = value;
                // Raised on every assignment with no equality check, so setting the same object
                // again still notifies listeners.
                OnPropertyChanged("SelectedObject");
            }
        }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// The constructor only stores the dependencies; SelectedObject stays null until a caller
        /// assigns it.
        /// </summary>
        public DashboardPanelViewModel(IUnityContainer container, EnterpriseWindowsService entWindowsService)
        {
            _container = container;
            _enterpriseService = entWindowsService;

        }

        #endregion Constructors

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
    }
}
