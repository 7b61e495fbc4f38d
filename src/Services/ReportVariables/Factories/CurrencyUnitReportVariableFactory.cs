/*
 * Creates a Unit report variable for one XBRL unit. The base classes build the variable with its
 * type and icon, reject null data and cast the data to XbrlUnit. Initialize then fills in the
 * label, the unit's ID and a currency text that the currency value provider derives for the
 * current source document.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;
using Services.Properties;

namespace Services.ReportVariables.Factories
{
    internal sealed class CurrencyUnitReportVariableFactory : FromTypedDataReportVariableFactoryBase<XbrlUnit>
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly ICurrencyValueProvider _currencyValueProvider;
        private readonly IReportVariablesSourceDocumentContainer _sourceDocumentContainer;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public CurrencyUnitReportVariableFactory(IIconSourceProvider iconSourceProvider, ICurrencyValueProvider currencyValueProvider, IReportVariablesSourceDocumentContainer sourceDocumentContainer)
            : base(iconSourceProvider)
        {
            Ensure.That(currencyValueProvider, "currencyValueProvider").IsNotNull();
            Ensure.That(sourceDocumentContainer, "sourceDocumentContainer").IsNotNull();

            _currencyValueProvider = currencyValueProvider;
            _sourceDocumentContainer = sourceDocumentContainer;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        public override ReportVariableType ReportVariableType
        {
            get
            {
                return ReportVariableType.Unit;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, XbrlUnit unit)
        {
            // The label is the localized currency caption, then ": ", then the unit name, so
            // caption C and unit name EUR give "C: EUR".
            reportVariable.DisplayName = Resources.ReportVariableServiceGetReportVariablesCurrencyLabel + ": " + unit.Name;
            reportVariable.RootItemID = unit.Id;
            // The document is taken from the container each time a variable is created, not when
            // the factory was constructed.
            reportVariable.Value = _currencyValueProvider.GetCurrencyValue(unit, _sourceDocumentContainer.Document);
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
