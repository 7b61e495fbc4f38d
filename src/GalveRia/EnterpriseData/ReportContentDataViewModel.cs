/*
 * Models one report or template node together with its workflow display. DocumentInfo supplies
 * Name and DocumentId, the two workflow names feed the "Move to" and "Revert to" captions, and
 * ReportWorkflowState selects the status flag icon. Each setter also announces the computed
 * property that depends on it, so bound captions and icons refresh together. New instances start
 * in NotStarted.
 */
using System;
using Common.ViewModelInfrastructure;

namespace GalveRia.EnterpriseData
{
    public class ReportContentDataViewModel : ViewModel
    {
        Enterprise.ServiceData.DocumentInfo _documentInfo;
        public Enterprise.ServiceData.DocumentInfo DocumentInfo
        {
            get
            {
                return _documentInfo;
            }
            set
            {
                _documentInfo = value;
                OnPropertyChanged("DocumentInfo");
            }
        }

        /// <summary>
        /// Name of the step for the forward action. The setter also raises WorkflowMoveTo because
        /// that caption is built from this value.
        /// </summary>
        string _workflowMoveToName;
        public string WorkflowMoveToName
        {
            get
            {
                return _workflowMoveToName;
            }
            set
            {
                _workflowMoveToName = value;
                OnPropertyChanged("WorkflowMoveToName");
                OnPropertyChanged("WorkflowMoveTo");
            }
        }

        /// <summary>
        /// Name of the step for the backward action. Raising WorkflowRevertTo alongside it keeps
        /// the composed caption up to date.
        /// </summary>
        string _workflowRevertToName;
        public string WorkflowRevertToName
        {
            get
            {
                return _workflowRevertToName;
            }
            set
            {
                _workflowRevertToName = value;
                OnPropertyChanged("WorkflowRevertToName");
                OnPropertyChanged("WorkflowRevertTo");
            }
        }

        /// <summary>
        /// Setting this also raises WorkflowIcon, because that icon is derived from the state on
        /// each read.
        /// </summary>
        ReportWorkflowStateEnum _reportWorkflowState;
        public ReportWorkflowStateEnum ReportWorkflowState
        {
            get
            {
                return _reportWorkflowState;
            }
            set
            {
                _reportWorkflowState = value;
                OnPropertyChanged("ReportWorkflowState");
                OnPropertyChanged("WorkflowIcon");
            }
        }


        /// <summary>
        /// Composed on each read. A name of Draft gives "Revert to Draft", and a null name gives
        /// "Revert to " because string.Format writes null as nothing.
        /// </summary>
        public string WorkflowRevertTo
        {
            get
            {
                return string.Format(@"Revert to {0}", WorkflowRevertToName);
            }
        }

        /// <summary>
        /// Built the same way as WorkflowRevertTo; for example, Review becomes "Move to Review".
        /// </summary>
        public string WorkflowMoveTo
        {
            get
            {
                
                    return string.Format(@"Move to {0}", WorkflowMoveToName);
               
            }
        }

        public string Icon
        {
            get
            {
                return "/GalveRia.Professional;component/Images/TaxonomyView/ReportChildren.png";
            }
        }

        /// <summary>
        /// The two action images are fixed and do not depend on the current state: green for move,
        /// yellow for revert.
        /// </summary>
        public string WorkflowMoveToIcon
        {
            get
            {
                return "/GalveRia.Professional;component/Images/TaxonomyView/Status Flag Green.png";
            }
        }

        public string WorkflowRevertToIcon
        {
            get
            {
                
                    return "/GalveRia.Professional;component/Images/TaxonomyView/Status Flag Yellow.png";
               
            }
        }

        /// <summary>
        /// Maps each state to its own image: Completed gives the green flag, Prepare red, Review
        /// yellow, and NotStarted a separate image. An undefined enum value falls through to null.
        /// </summary>
        public string WorkflowIcon
        {
            get
            {
                switch(ReportWorkflowState)
                {
                    case ReportWorkflowStateEnum.Completed:
                        return "/GalveRia.Professional;component/Images/TaxonomyView/Status Flag Green.png";

                    case ReportWorkflowStateEnum.NotStarted:
                        return "/GalveRia.Professional;component/Images/TaxonomyView/Boolean.png";

                    case ReportWorkflowStateEnum.Prepare:
                        return "/GalveRia.Professional;component/Images/TaxonomyView/Status Flag Red.png";

                    case ReportWorkflowStateEnum.Review:
                        return "/GalveRia.Professional;component/Images/TaxonomyView/Status Flag Yellow.png";
                }

                return null;
            }
        }

        public string Name
        {
            get
            {
                if (DocumentInfo == null)
                {
                    return string.Empty;
                }

                return DocumentInfo.Name;
            }
        }

        /// <summary>
        /// Empty while DocumentInfo is null; otherwise it is the Id's text form.
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (DocumentInfo == null)
                {
                    return string.Empty;
                }

                return DocumentInfo.Id.ToString();
            }
        }

        public ReportContentDataViewModel()
            :base()
        {
            ReportWorkflowState = ReportWorkflowStateEnum.NotStarted;
        }

        /// <summary>
        /// NotStarted is declared first, so it is the zero value; the constructor also sets it
        /// explicitly.
        /// </summary>
        public enum ReportWorkflowStateEnum
        {
            NotStarted,
            Prepare,
            Review,
            Completed
        }
    }
}
