/*
 * Creates an EntityName report variable for one XBRL entity, which the base class casts to
 * XbrlEntity, and links the variable to the entity by its ID.
 */
using Data;
using Services.ReportVariables.ValueProviders;
using Services.Properties;

namespace Services.ReportVariables.Factories
{
    internal sealed class EntityNameReportVariableFactory : FromTypedDataReportVariableFactoryBase<XbrlEntity>
    {
        //------------------------------------------------------------------------------------------
        #region Constructors

        public EntityNameReportVariableFactory(IIconSourceProvider iconSourceProvider)
            : base(iconSourceProvider)
        {
            // Nothing to do.
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        public override ReportVariableType ReportVariableType
        {
            get
            {
                return ReportVariableType.EntityName;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, XbrlEntity entity)
        {
            // The label is the entity name, a space and the localized name caption, so "Entity A"
            // with caption N gives "Entity A N". The value is the bare name, so this variable
            // differs from the identifier variable for the same entity only in caption and value.
            reportVariable.DisplayName = entity.Name + " " + Resources.ReportVariableServiceGetReportVariablesNameLabel;
            reportVariable.RootItemID = entity.Id;
            reportVariable.Value = entity.Name;
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
