/*
 * Represents one reporting period in the tree. Assigning ReportingPeriod appends two group nodes
 * to Children, first the data sources group and then the reports group, which is why Children
 * holds plain objects. ReOpenPeriod drives the padlock icon and decides which of the close or
 * reopen actions is visible; its change notification fans out to those three computed properties.
 * ReportingTypeId stores the owning reporting type's id text.
 */
using Common.ViewModelInfrastructure;
using Kent.Boogaart.HelperTrinity.Extensions;

namespace GalveRia.EnterpriseData
{
    public class ReportingPeriodDataViewModel : ViewModel
    {
        Enterprise.ServiceData.ReportingPeriod _reportingPeriod;
        public Enterprise.ServiceData.ReportingPeriod ReportingPeriod
        {
            get
            {
                return _reportingPeriod;
            }
            set
            {
                _reportingPeriod = value;
                OnPropertyChanged("ReportingPeriod");
            }
        }

        /// <summary>
        /// Typed as object because it mixes a DataSourceDataViewModel and a ReportDataViewModel.
        /// After a single ReportingPeriod assignment, index 0 is the data sources group and index 1
        /// is the reports group.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<object> _children;
        public System.Collections.ObjectModel.ObservableCollection<object> Children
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

        /// <summary>
        /// A true ReOpenPeriod shows the locked image, and false shows the unlocked one.
        /// </summary>
        public string Icon
        {
            get
            {
                if (ReOpenPeriod)
                {
                    return "/GalveRia.Professional;component/Images/TaxonomyView/LockedPeriod.png";
                }
                return "/GalveRia.Professional;component/Images/TaxonomyView/UnlockedPeriod.png";
            }
        }

        bool _reOpenPeriod;

        public bool ReOpenPeriod
        {
            get
            {
                return _reOpenPeriod;
            }
            set
            {
                _reOpenPeriod = value;
                OnPropertyChanged("ReOpenPeriod");
            }
        }

        /// <summary>
        /// IsReOpenVisible and IsCloseVisible are exact opposites. With ReOpenPeriod true, the
        /// reopen action is Visible and close is Collapsed; with false it is the reverse.
        /// </summary>
        public System.Windows.Visibility IsReOpenVisible
        {
            get
            {
                if (ReOpenPeriod)
                {
                    return System.Windows.Visibility.Visible;
                }

                return System.Windows.Visibility.Collapsed;
            }
        }

        public System.Windows.Visibility IsCloseVisible
        {
            get
            {
                if (ReOpenPeriod)
                {
                    return System.Windows.Visibility.Collapsed;
                }

                return System.Windows.Visibility.Visible;
            }
        }

        
        public string Name
        {
            get
            {
                if (ReportingPeriod == null)
                {
                    return string.Empty;
                }

                return ReportingPeriod.ReportingPeriodName;
            }
        }

        /// <summary>
        /// Empty while ReportingPeriod is null; otherwise it is the Id's text form.
        /// </summary>
        public string Id
        {
            get
            {
                if (ReportingPeriod == null)
                {
                    return string.Empty;
                }

                return ReportingPeriod.Id.ToString();
            }
        }

        string _reportingTypeId;
        public string ReportingTypeId
        {
            get
            {
                return _reportingTypeId;
            }
            set
            {
                _reportingTypeId = value;
                OnPropertyChanged("ReportingTypeId");
            }
        }


        public ReportingPeriodDataViewModel()
            : base()
        {
            Children = new System.Collections.ObjectModel.ObservableCollection<object>();
        }

        /// <summary>
        /// Does nothing while ReportingPeriod is null. Otherwise it wraps each DataSourceInfo in
        /// its own node inside one new group and appends that group. Children is not cleared first,
        /// so each call adds another group.
        /// </summary>
        void SetDataSources()
        {
            if (ReportingPeriod != null)
            {
                DataSourceDataViewModel viewModelDataSources = new DataSourceDataViewModel();

                foreach (Enterprise.ServiceData.DataSourceInfo item in ReportingPeriod.DataSources)
                {
                    DataSourceContentDataViewModel viewModelDataSource = new DataSourceContentDataViewModel();
                    viewModelDataSource.DataSourceInfo = item;

                    viewModelDataSources.Children.Add(viewModelDataSource);
                }

                Children.Add(viewModelDataSources);
            }
        }

        /// <summary>
        /// Follows the same steps as SetDataSources, but over ReportingPeriod.Documents. Each
        /// DocumentInfo is wrapped in a ReportContentDataViewModel, which starts in NotStarted.
        /// </summary>
        void SetReports()
        {
            if (ReportingPeriod != null)
            {
                ReportDataViewModel viewModelReports = new ReportDataViewModel();

                foreach (Enterprise.ServiceData.DocumentInfo item in ReportingPeriod.Documents)
                {
                    ReportContentDataViewModel viewModelDocument = new ReportContentDataViewModel();

                    viewModelDocument.DocumentInfo = item;

                    viewModelReports.Children.Add(viewModelDocument);
                }

                Children.Add(viewModelReports);
            }
        }

        /// <summary>
        /// A ReportingPeriod change builds the data sources group and then the reports group before
        /// the base receives it. A ReOpenPeriod change first raises IsCloseVisible, IsReOpenVisible
        /// and Icon; their names match no case here, so handling them triggers no further work in
        /// this switch.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ReportingPeriod" :
                    SetDataSources();
                    SetReports();

                    break;

                case "ReOpenPeriod":
                    OnPropertyChanged("IsCloseVisible");
                    OnPropertyChanged("IsReOpenVisible");
                    OnPropertyChanged("Icon");
                    break;
            }
            base.OnPropertyChanged(e);
        }
    }
}
