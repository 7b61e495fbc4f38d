/*
 * Groups the documents of one reporting period under a fixed "Reports" node with a fixed icon. Its
 * Children collection exists from construction, and ReportingPeriodDataViewModel fills it with one
 * ReportContentDataViewModel per document. ParentPeriodID is stored and announced but not used
 * inside this class.
 */
using Common.ViewModelInfrastructure;

namespace GalveRia.EnterpriseData
{
    public class ReportDataViewModel : ViewModel
    {
        System.Collections.ObjectModel.ObservableCollection<ReportContentDataViewModel> _children;
        public System.Collections.ObjectModel.ObservableCollection<ReportContentDataViewModel> Children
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
                return "/GalveRia.Professional;component/Images/TaxonomyView/Reports.png";
            }
        }

        public string Name
        {
            get
            {
                return "Reports";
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

        public ReportDataViewModel()
            : base()
        {
            // Must exist before use, because callers add to it without a null check.
            Children = new System.Collections.ObjectModel.ObservableCollection<ReportContentDataViewModel>();
        }
    }
}
