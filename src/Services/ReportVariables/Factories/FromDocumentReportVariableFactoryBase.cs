/*
 * Base for factories whose variable is filled from the whole source document rather than from a
 * passed item. Create in the base class makes the variable. The sealed parameterless Initialize
 * then fetches the container's current document and hands it to the subclass's two-argument
 * Initialize.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;

namespace Services.ReportVariables.Factories
{
    internal abstract class FromDocumentReportVariableFactoryBase : ReportVariableFactoryBase
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IReportVariablesSourceDocumentContainer _sourceDocumentContainer;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        protected FromDocumentReportVariableFactoryBase(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IIconSourceProvider iconSourceProvider)
            : base(iconSourceProvider)
        {
            Ensure.That(sourceDocumentContainer, "sourceDocumentContainer").IsNotNull();

            _sourceDocumentContainer = sourceDocumentContainer;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        protected sealed override void Initialize(ReportVariable reportVariable)
        {
            // The document is read on every Create, so each new variable reflects whatever
            // document the container holds at that moment. A null document is passed on unchecked.
            Initialize(reportVariable, _sourceDocumentContainer.Document);
        }

        protected abstract void Initialize(ReportVariable reportVariable, IRatDocument document);

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
