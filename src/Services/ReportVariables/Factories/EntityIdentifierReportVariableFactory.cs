/*
 * Creates an EntityIdentifier report variable for one XBRL entity, which the base class casts to
 * XbrlEntity. The value is the entity's identifier, and the variable is tied to the entity by its
 * ID.
 */
using Data;
using Services.ReportVariables.ValueProviders;
using Services.Properties;

namespace Services.ReportVariables.Factories
{
    internal sealed class EntityIdentifierReportVariableFactory : FromTypedDataReportVariableFactoryBase<XbrlEntity>
    {
        //------------------------------------------------------------------------------------------
        #region Constructors

        public EntityIdentifierReportVariableFactory(IIconSourceProvider iconSourceProvider)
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
                return ReportVariableType.EntityIdentifier;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, XbrlEntity entity)
        {
            reportVariable.DisplayName = entity.Name + " " + Resources.ReportVariableServiceGetReportVariablesIdentifierLabel;
            reportVariable.RootItemID = entity.Id;
            reportVariable.Value = entity.EntityIdentifier;
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
