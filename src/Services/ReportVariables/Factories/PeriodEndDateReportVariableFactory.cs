/*
 * Creates a PeriodEndDate report variable for one XBRL period, which the base class casts to
 * XbrlPeriod. The value is the period's end date as formatted by the date value provider, and the
 * variable is tied to the period by its ID.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;
using Services.Properties;

namespace Services.ReportVariables.Factories
{
    internal sealed class PeriodEndDateReportVariableFactory : FromTypedDataReportVariableFactoryBase<XbrlPeriod>
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IDateValueProvider _dateValueProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public PeriodEndDateReportVariableFactory(IIconSourceProvider iconSourceProvider, IDateValueProvider dateValueProvider)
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
                return ReportVariableType.PeriodEndDate;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, XbrlPeriod period)
        {
            // The label is the period's full name, a space and the localized closing caption, so
            // full name P with caption C gives "P C".
            reportVariable.DisplayName = period.FullName + " " + Resources.ReportVariableServiceGetReportVariablesClosingLabel;
            reportVariable.RootItemID = period.Id;
            // The start-date factory formats through the same provider method, so both dates of a
            // period come out in one format.
            reportVariable.Value = _dateValueProvider.GetPeriodDateInvariantString(period.EndDate);
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
