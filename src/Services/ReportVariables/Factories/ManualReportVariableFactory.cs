/*
 * Creates a blank UserEntered report variable for the user to fill in. It implements
 * IReportVariableFactory directly instead of deriving from ReportVariableFactoryBase, so it sets
 * the type, icon, label and value itself in one object initializer.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;
using Services.Properties;

namespace Services.ReportVariables.Factories
{
    internal sealed class ManualReportVariableFactory : IReportVariableFactory
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IIconSourceProvider _iconSourceProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public ManualReportVariableFactory(IIconSourceProvider iconSourceProvider)
        {
            Ensure.That(iconSourceProvider, "iconSourceProvider").IsNotNull();

            _iconSourceProvider = iconSourceProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        public ReportVariableType ReportVariableType
        {
            get
            {
                return ReportVariableType.UserEntered;
            }
        }

        public IReportVariable Create()
        {
            // RootItemID is left unset, and Value starts as an empty string, not null. The icon is
            // looked up by the same UserEntered type, and each call returns a new variable with
            // the same label and icon.
            return new ReportVariable
            {
                DisplayName = Resources.ReportVariableServiceGetReportVariablesManualLabel,
                Icon = _iconSourceProvider.GetIconSource(ReportVariableType),
                Value = string.Empty,
                VariableType = ReportVariableType
            };
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
