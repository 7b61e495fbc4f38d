/*
 * Creates a Scale report variable for one scale, which the base class casts to IScale. The label
 * is the scale's description, and the root ID is its numeric value as text. The value is the text
 * that the scale value provider chooses for this scale in the current source document.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;

namespace Services.ReportVariables.Factories
{
    internal sealed class ScaleReportVariableFactory : FromTypedDataReportVariableFactoryBase<IScale>
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IScaleValueProvider _scaleValueProvider;
        private readonly IReportVariablesSourceDocumentContainer _sourceDocumentContainer;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public ScaleReportVariableFactory(IIconSourceProvider iconSourceProvider, IScaleValueProvider scaleValueProvider, IReportVariablesSourceDocumentContainer sourceDocumentContainer)
            : base(iconSourceProvider)
        {
            Ensure.That(scaleValueProvider, "scaleValueProvider").IsNotNull();
            Ensure.That(sourceDocumentContainer, "sourceDocumentContainer").IsNotNull();

            _scaleValueProvider = scaleValueProvider;
            _sourceDocumentContainer = sourceDocumentContainer;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        public override ReportVariableType ReportVariableType
        {
            get
            {
                return ReportVariableType.Scale;
            }
        }

        protected override void Initialize(ReportVariable reportVariable, IScale scale)
        {
            reportVariable.DisplayName = scale.Description;
            // The scale is identified by its value rather than by an ID, so a scale with value 3
            // gets RootItemID "3".
            reportVariable.RootItemID = scale.Value.ToString();
            // The document comes from the container at creation time and is passed along with the
            // scale, so the text can be taken from that document's table settings.
            reportVariable.Value = _scaleValueProvider.GetScaleValue(scale, _sourceDocumentContainer.Document);
        }

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
