/*
 * Heads the template library in the tree. Assigning ReportingTypes rebuilds Children with one
 * ReportingTypeLibraryViewModel per reporting type, and each of those then loads its own type's
 * templates. The rebuild happens inside the change-notification override, before the base class
 * receives the ReportingTypes change, so Children is already replaced when that change goes out.
 */
using System.Collections.Generic;
using Unity;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Common.ViewModelInfrastructure;
using Prism.Events;
using Services.Application.Contracts;
using Services.Presentation.Contracts;
using System.Windows;


namespace GalveRia.EnterpriseData
{
    public class LibraryHeaderViewModel : ViewModel
    {
        System.Collections.Generic.List<Enterprise.ServiceData.ReportingType> _reportingTypes;
        public System.Collections.Generic.List<Enterprise.ServiceData.ReportingType> ReportingTypes
        {
            get
            {
                return _reportingTypes;
            }
            set
            {
                _reportingTypes = value;
                OnPropertyChanged("ReportingTypes");
            }
        }


        System.Collections.ObjectModel.ObservableCollection<ReportingTypeLibraryViewModel> _children;
        public System.Collections.ObjectModel.ObservableCollection<ReportingTypeLibraryViewModel> Children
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
                return "/GalveRia.Professional;component/Images/TaxonomyView/ReportTemplates.png";
            }
        }

        string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public LibraryHeaderViewModel()
        {
           
        }

        /// <summary>
        /// Replaces Children only when the list has items; a null or empty ReportingTypes leaves
        /// the previous Children in place, which is null until the first non-empty assignment. For
        /// example, two reporting types give a fresh collection of two nodes. Each node first
        /// rebuilds for the empty type set by its constructor, then again when the initializer
        /// assigns the real type.
        /// </summary>
        void SetReportingTypes()
        {
            if (ReportingTypes != null && ReportingTypes.Count > 0)
            {
                Children = new ObservableCollection<ReportingTypeLibraryViewModel>();

                foreach (Enterprise.ServiceData.ReportingType item in ReportingTypes)
                {
                    Children.Add(new ReportingTypeLibraryViewModel()
                    {
                        ReportingType = item
                    });
                }
            }
        }

        /// <summary>
        /// A ReportingTypes notification triggers the rebuild; notifications with any other name go
        /// straight to the base.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "ReportingTypes")
            {
                this.SetReportingTypes();
            }

            base.OnPropertyChanged(e);
        }
    }
}
