/*
 * Argument-taking counterpart of ReportVariableFactoryBase. Create(object) rejects null data and
 * builds the variable with its type and an icon chosen by IconSourceReportVariableType. It then
 * passes the variable and the data to the subclass's Initialize and returns the variable.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;

namespace Services.ReportVariables.Factories
{
    internal abstract class ReportVariableFactoryWithParamsBase : IReportVariableFactoryWithParams
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IIconSourceProvider _iconSourceProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        protected ReportVariableFactoryWithParamsBase(IIconSourceProvider iconSourceProvider)
        {
            Ensure.That(iconSourceProvider, "iconSourceProvider").IsNotNull();

            _iconSourceProvider = iconSourceProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region IReportVariableFactoryWithParams Members

        public abstract ReportVariableType ReportVariableType
        {
            get;
        }

        public IReportVariable Create(object data)
        {
            // Null is rejected once here, so no subclass Initialize needs its own null check on
            // the data. The failure is raised before any variable or icon is created.
            Ensure.That(data, "data").IsNotNull();;

            var reportVariable = new ReportVariable
            {
                VariableType = ReportVariableType,
                Icon = _iconSourceProvider.GetIconSource(IconSourceReportVariableType)
            };

            // The data object is passed on untouched; a typed subclass such as
            // FromTypedDataReportVariableFactoryBase casts it.
            Initialize(reportVariable, data);

            return reportVariable;
        }

        #endregion IReportVariableFactoryWithParams Members
        //------------------------------------------------------------------------------------------
        #region Methods

        protected virtual ReportVariableType IconSourceReportVariableType
        {
            // Defaults to ReportVariableType, so the icon matches the variable type unless a
            // subclass overrides this property.
            get
            {
                return ReportVariableType;
            }
        }

        protected abstract void Initialize(ReportVariable reportVariable, object data);

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
