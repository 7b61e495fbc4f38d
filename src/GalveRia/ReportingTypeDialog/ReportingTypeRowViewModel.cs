/*
 * A list-row view model that wraps a single ReportingType and exposes its name as a read-only
 * bindable property. It keeps a reference to its parent ReportingTypeViewModel. Clone builds an
 * independent row over a new ReportingType copied field by field.
 */
using System;
using Common.ViewModelInfrastructure;
using Enterprise.ServiceData;

namespace GalveRia.ReportingTypeDialog
{
    public class ReportingTypeRowViewModel : ViewModel, ICloneable
    {
        #region Construction

        public ReportingTypeRowViewModel(ReportingTypeViewModel parent)
        {
            Parent = parent;
        }

        #endregion //Construction

        #region Data
        public ReportingTypeViewModel Parent { get; private set; }

        private ReportingType _reportingType;
        public ReportingType ReportingType
        {
            get => _reportingType;
            set
            {
                _reportingType = value;
                // A null ReportingType yields an empty Name rather than null. Both notifications
                // are raised so bindings refresh the name and the underlying object.
                _name = _reportingType != null ? _reportingType.Name : string.Empty;
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(ReportingType));
            }
        }

        private string _name;
        public string Name => _name;

        #endregion // Data

        #region Clone
        /// <summary>
        /// ReportingType must be set before cloning, because its fields are read directly. In the
        /// initializer _name is assigned first, and then the ReportingType setter overwrites it
        /// from the copied Name, so the two always agree.
        /// </summary>
        public object Clone()
        {
            return new ReportingTypeRowViewModel(Parent)
            {
                _name = _name,
                ReportingType = new ReportingType
                {
                    FrequencyId = ReportingType.FrequencyId,
                    Id = ReportingType.Id,
                    Name = ReportingType.Name,
                    ReportingPeriods = ReportingType.ReportingPeriods,
                    WorkflowId = ReportingType.WorkflowId,
                    XbrlOutput = ReportingType.XbrlOutput,
                    NoOfComparitivePeriods = ReportingType.NoOfComparitivePeriods
                }
            };
        }

        #endregion // Clone
    }

}
