/*
 * Groups the data sources of one reporting period under a fixed "Data Sources" node with a fixed
 * icon. The constructor creates an empty Children collection so callers can add nodes straight
 * away, as ReportingPeriodDataViewModel does. ParentPeriodID is only stored and announced; nothing
 * in this class reads it.
 */
using Common.ViewModelInfrastructure;

namespace GalveRia.EnterpriseData
{
    public class DataSourceDataViewModel : ViewModel
    {
        System.Collections.ObjectModel.ObservableCollection<DataSourceContentDataViewModel> _children;
        public System.Collections.ObjectModel.ObservableCollection<DataSourceContentDataViewModel> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
                OnPropertyChanged("Children");
            }
        }

        public string Icon
        {
            get
            {
                return "/GalveRia.Professional;component/Images/TaxonomyView/DataSources.png";
            }
        }

        public string Name
        {
            get
            {
                return "Data Sources";
            }
        }

        string _parentPeriodID;

        public string ParentPeriodID
        {
            get
            {
                return _parentPeriodID;
            }
            set
            {
                _parentPeriodID = value;
                OnPropertyChanged("ParentPeriodID");
            }
        }


        public DataSourceDataViewModel()
            : base()
        {
            // Created here because callers add to Children without checking it for null.
            Children = new System.Collections.ObjectModel.ObservableCollection<DataSourceContentDataViewModel>();
        }
    }
}
