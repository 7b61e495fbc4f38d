/*
 * Creates a PeriodStartDate report variable for one XBRL period, which the base class casts to
 * XbrlPeriod. The value is the start date, formatted the same way as the end date. The label
 * depends on whether the period is an instant or a duration.
 */
using Data;
using EnsureThat;
using TaxonomyData.Enums;

using Services.ReportVariables.ValueProviders;
using Services.Properties;

namespace Services.ReportVariables.Factories
{
    internal sealed class PeriodStartDateReportVariableFactory : FromTypedDataReportVariableFactoryBase<XbrlPeriod>
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IDateValueProvider _dateValueProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public PeriodStartDateReportVariableFactory(IIconSourceProvider iconSourceProvider, IDateValueProvider dateValueProvider)
            : base(iconSourceProvider)
        {
            Ensure.That(dateValueProvider, "dateValueProvider").IsNotNull();
            _dateValueProvider = dateValueProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        public override ReportVariableType ReportVariableType
        {
            get
            {
                return ReportVariableType.PeriodStartDate;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, XbrlPeriod period)
        {
            reportVariable.RootItemID = period.Id;
            reportVariable.Value = _dateValueProvider.GetPeriodDateInvariantString(period.StartDate);

            // A period type other than Instant or Duration leaves DisplayName unset.
            switch (period.Type)
            {
                case PeriodType.Instant:
                    // An instant period gets no opening caption, only its full name, and a null
                    // full name becomes an empty string.
                    reportVariable.DisplayName = period.FullName ?? "";
                    break;
                case PeriodType.Duration:
                    // Here a null full name is not replaced, but string concatenation treats it as
                    // empty, so the label becomes a leading space followed by the opening caption.
                    reportVariable.DisplayName = period.FullName + " " + Resources.ReportVariableServiceGetReportVariablesOpeningLabel;
                    break;
            }
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
