/*
 * Represents one organisation node. Assigning Organisation rebuilds Children with one
 * ReportingTypeDataViewModel per reporting type, and each child is stamped with this
 * organisation's id text. The constructor assigns an empty Organisation, which runs the same
 * rebuild path at once. Name and Id read through Organisation on every access.
 */
using System.ComponentModel;
using Common.ViewModelInfrastructure;

namespace GalveRia.EnterpriseData
{
    public class OrganisationDataViewModel : ViewModel
    {
        Enterprise.ServiceData.Organisation _organisation;
        public Enterprise.ServiceData.Organisation Organisation
        {
            get
            {
                return _organisation;
            }
            set
            {
                _organisation = value;
                OnPropertyChanged("Organisation");
            }
        }

        System.Collections.ObjectModel.ObservableCollection<ReportingTypeDataViewModel> _children;
        public System.Collections.ObjectModel.ObservableCollection<ReportingTypeDataViewModel> Children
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
                return "/GalveRia.Professional;component/Images/TaxonomyView/Bank Head Office.png";
            }
        }

        public string Name
        {
            get
            {
                if (Organisation == null)
                {
                    return string.Empty;
                }

                return Organisation.Name;
            }
        }

        /// <summary>
        /// Unlike Name, this returns null rather than an empty string when Organisation is null;
        /// otherwise it is the Id converted with ToString.
        /// </summary>
        public string Id
        {
            get
            {
                if (Organisation == null)
                {
                    return null;
                }

                return Organisation.Id.ToString();
            }
        }
        public OrganisationDataViewModel()
            : base()
        {
            Organisation = new Enterprise.ServiceData.Organisation();
        }

        /// <summary>
        /// Builds a new collection on each call, and leaves Children untouched when Organisation or
        /// its ReportingTypes is null. Id is read as each child is created, so the children carry
        /// the id of the Organisation assigned at that moment.
        /// </summary>
        void SetReportingTypes()
        {
            if (Organisation != null && Organisation.ReportingTypes != null)
            {
                Children = new System.Collections.ObjectModel.ObservableCollection<ReportingTypeDataViewModel>();

                foreach (Enterprise.ServiceData.ReportingType item in Organisation.ReportingTypes)
                {
                    ReportingTypeDataViewModel viewModelReportingType = new ReportingTypeDataViewModel();

                    viewModelReportingType.ReportingType = item;
                    viewModelReportingType.OrganistaionId = Id;

                    Children.Add(viewModelReportingType);
                }
            }
        }

        /// <summary>
        /// The rebuild runs before the base receives the Organisation change, so Children is
        /// already current when that change is passed on.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Organisation")
            {
                this.SetReportingTypes();
            }
            base.OnPropertyChanged(e);
        }
    }
}
