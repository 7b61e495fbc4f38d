/*
 * Creates a ReportName report variable from the current source document: the label is a fixed
 * localized resource and the value is the document's title.
 */
using Data;

using Services.ReportVariables.ValueProviders;
using Services.Properties;

namespace Services.ReportVariables.Factories
{
    internal sealed class ReportNameReportVariableFactory : FromDocumentReportVariableFactoryBase
    {
        //------------------------------------------------------------------------------------------
        #region Constructors

        public ReportNameReportVariableFactory(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IIconSourceProvider iconSourceProvider)
            : base(sourceDocumentContainer, iconSourceProvider)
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
                return ReportVariableType.ReportName;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, IRatDocument document)
        {
            // Unlike the item-based factories, this one sets no RootItemID; the variable draws
            // only on the document itself.
            reportVariable.DisplayName = Resources.ReportVariableServiceDefaultReportName;
            // The title is copied when the variable is created; nothing in this class applies a
            // later change of title.
            reportVariable.Value = document.Title;
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
