/*
 * Represents one reporting type in the template library. Assigning ReportingType rebuilds Children
 * with one ReportContentDataViewModel per template document. LibraryHeaderViewModel creates these
 * nodes, and the empty ReportingType set by the constructor runs the same rebuild path straight
 * away. Name and Id read through ReportingType on each access.
 */
using Common.ViewModelInfrastructure;
using Unity;
using Prism.Events;
using Services.Application.Contracts;
using Services.Presentation.Contracts;
using System.ComponentModel;

namespace GalveRia.EnterpriseData
{
    public class ReportingTypeLibraryViewModel : ViewModel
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


        /// <summary>
        /// Template nodes reuse the report node type, so they expose the same Name, DocumentId and
        /// workflow properties.
        /// </summary>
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
        /// Empty while ReportingType is null; otherwise it is the Id's text form.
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

        public ReportingTypeLibraryViewModel()
            : base()
        {
            ReportingType = new Enterprise.ServiceData.ReportingType();
        }

        
        /// <summary>
        /// Leaves Children as it was when ReportingType or its Templates is null; otherwise it
        /// builds a fresh collection, so three templates give three nodes. Each node receives only
        /// DocumentInfo, so its workflow names stay unset and its state stays NotStarted.
        /// </summary>
        void SetReportingTemplates()
        {
            if (ReportingType != null && ReportingType.Templates != null)
            {
                Children = new System.Collections.ObjectModel.ObservableCollection<ReportContentDataViewModel>();

                foreach (Enterprise.ServiceData.DocumentInfo item in ReportingType.Templates)
                {
                    Children.Add(new ReportContentDataViewModel()
                    {
                        DocumentInfo = item
                    });
                }
            }
        }

        /// <summary>
        /// Only a ReportingType notification triggers the rebuild, and the rebuild finishes before
        /// the base receives that change.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ReportingType")
            {
                this.SetReportingTemplates();
            }

            base.OnPropertyChanged(e);
        }
    }
}
