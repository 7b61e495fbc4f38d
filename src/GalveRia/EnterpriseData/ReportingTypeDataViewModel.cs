/*
 * Represents one reporting type under an organisation. Assigning ReportingType rebuilds Children
 * with one ReportingPeriodDataViewModel per period, passing along the period, this type's id text
 * and the period's closed flag. The constructor assigns an empty ReportingType, so the same
 * rebuild path runs at once.
 */
using Common.ViewModelInfrastructure;
using Unity;
using Prism.Events;
using Services.Application.Contracts;
using Services.Presentation.Contracts;
using System.ComponentModel;

namespace GalveRia.EnterpriseData
{
    public class ReportingTypeDataViewModel : ViewModel
    {
        Enterprise.ServiceData.ReportingType _reportingType;
        public Enterprise.ServiceData.ReportingType ReportingType
        {
            get
            {
                return _reportingType;
            }
            set
            {
                _reportingType = value;
                OnPropertyChanged("ReportingType");
            }
        }


        System.Collections.ObjectModel.ObservableCollection<ReportingPeriodDataViewModel> _children;
        public System.Collections.ObjectModel.ObservableCollection<ReportingPeriodDataViewModel> Children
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
                return "/GalveRia.Professional;component/Images/TaxonomyView/Categories.png";
            }
        }

        public string Name
        {
            get
            {
                if (ReportingType == null)
                {
                    return string.Empty;
                }

                return ReportingType.Name;
            }
        }

        /// <summary>
        /// Empty while ReportingType is null; otherwise it is the Id's text form. Children read it
        /// while they are being created.
        /// </summary>
        public string Id
        {
            get
            {
                if (ReportingType == null)
                {
                    return string.Empty;
                }

                return ReportingType.Id.ToString();
            }
        }

        /// <summary>
        /// Filled in by the parent organisation node with its Id; this class only stores and
        /// announces it.
        /// </summary>
        string _organistaionId;

        public string OrganistaionId
        {
            get
            {
                return _organistaionId;
            }
            set
            {
                _organistaionId = value;
                OnPropertyChanged("OrganistaionId");
            }
        }

        public ReportingTypeDataViewModel()
            : base()
        {
            ReportingType = new Enterprise.ServiceData.ReportingType();
        }
        
        /// <summary>
        /// Skips the rebuild, keeping the old Children, when ReportingType or its ReportingPeriods
        /// is null. Each child first gets ReportingPeriod, which builds its groups, then
        /// ReportingTypeId from Id, then ReOpenPeriod copied from IsReportingPeriodClosed. As a
        /// result, a closed period shows the locked icon and the reopen action.
        /// </summary>
        void SetReportingPeriods()
        {
            if (ReportingType != null && ReportingType.ReportingPeriods != null)
            {
                Children = new System.Collections.ObjectModel.ObservableCollection<ReportingPeriodDataViewModel>();

                foreach (Enterprise.ServiceData.ReportingPeriod item in ReportingType.ReportingPeriods)
                {
                    ReportingPeriodDataViewModel viewModelReportingPeriod = new ReportingPeriodDataViewModel();

                    viewModelReportingPeriod.ReportingPeriod = item;
                    viewModelReportingPeriod.ReportingTypeId = Id;
                    viewModelReportingPeriod.ReOpenPeriod = item.IsReportingPeriodClosed;
                    Children.Add(viewModelReportingPeriod);
                }
            }
        }

        /// <summary>
        /// The rebuild finishes before the base receives the ReportingType change, so the new
        /// periods are already in place when it is passed on.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "ReportingType")
            {
                this.SetReportingPeriods();
            }

            base.OnPropertyChanged(e);
        }
    }
}
