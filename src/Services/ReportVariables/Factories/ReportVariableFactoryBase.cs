/*
 * Base for factories that create a report variable without an argument. Create sets the variable
 * type and an icon looked up by IconSourceReportVariableType. It then calls the subclass's
 * Initialize to fill in the rest and returns the result as IReportVariable.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;

namespace Services.ReportVariables.Factories
{
    internal abstract class ReportVariableFactoryBase : IReportVariableFactory
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IIconSourceProvider _iconSourceProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        protected ReportVariableFactoryBase(IIconSourceProvider iconSourceProvider)
        {
            Ensure.That(iconSourceProvider, "iconSourceProvider").IsNotNull();

            _iconSourceProvider = iconSourceProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region IReportVariableFactory Members

        public abstract ReportVariableType ReportVariableType
        {
            get;
        }

        public IReportVariable Create()
        {
            // The type and icon are set before Initialize runs, so a subclass can read them there
            // or replace them.
            var reportVariable = new ReportVariable
            {
                VariableType = ReportVariableType,
                Icon = _iconSourceProvider.GetIconSource(IconSourceReportVariableType)
            };

            Initialize(reportVariable);

            return reportVariable;
        }

        #endregion IReportVariableFactory Members
        //------------------------------------------------------------------------------------------
        #region Methods

        protected virtual ReportVariableType IconSourceReportVariableType
        {
            // Defaults to the variable's own type; a subclass overrides it to show another type's
            // icon while keeping its own VariableType.
            get
            {
                return ReportVariableType;
            }
        }

        /// <summary>
        /// Receives the concrete ReportVariable rather than the interface, so a subclass can set
        /// properties such as DisplayName and Value.
        /// </summary>
        protected abstract void Initialize(ReportVariable reportVariable);

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
