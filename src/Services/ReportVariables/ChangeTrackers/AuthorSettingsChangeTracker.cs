/*
 * Keeps the report variables that show the default report currency and the default scale in step
 * with a document's author settings. The tracker gives the document's AuthorSettings to its base
 * class as the object to watch, and property changes on it arrive in OnObjectPropertyChanged. A
 * change to DefaultCurrencyUnit or DefaultDestinationScale recomputes the matching variables in
 * the shared report variables container. It reads the current document from the source document
 * container and formats the value through the currency or scale value provider.
 */
using System.ComponentModel;
using System.Linq;

using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;

namespace Services.ReportVariables.ChangeTrackers
{
    internal sealed class AuthorSettingsChangeTracker : GenericChangeTrackerBase<IRatDocument>, IDocumentChangeTracker
    {
        //------------------------------------------------------------------------------------------
        #region Fields

        private readonly IReportVariablesSourceDocumentContainer _sourceDocumentContainer;

        /// <summary>
        /// Only the Value of variables already held in this container is rewritten here; no
        /// variable is ever added or removed.
        /// </summary>
        private readonly IReportVariablesContainer _reportVariablesContainer;
        private readonly ICurrencyValueProvider _currencyValueProvider;
        private readonly IScaleValueProvider _scaleValueProvider;

        #endregion Fields
        //------------------------------------------------------------------------------------------
        #region Constructors

        public AuthorSettingsChangeTracker(IReportVariablesSourceDocumentContainer sourceDocumentContainer, IReportVariablesContainer reportVariablesContainer,
            ICurrencyValueProvider currencyValueProvider, IScaleValueProvider scaleValueProvider)
        {
            Ensure.That(sourceDocumentContainer, "sourceDocumentContainer").IsNotNull();
            Ensure.That(reportVariablesContainer, "reportVariablesContainer").IsNotNull();
            Ensure.That(currencyValueProvider, "currencyValueProvider").IsNotNull();
            Ensure.That(scaleValueProvider, "scaleValueProvider").IsNotNull();

            _sourceDocumentContainer = sourceDocumentContainer;

            _reportVariablesContainer = reportVariablesContainer;
            _currencyValueProvider = currencyValueProvider;
            _scaleValueProvider = scaleValueProvider;
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region GenericChangeTrackerBase<IRatDocument> Overrides

        protected override INotifyPropertyChanged GetObjectToTrack(IRatDocument document)
        {
            return document.AuthorSettings;
        }

        protected override void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as string literals, so renaming a settings property
            // silently stops its refresh with no error; every other property name is ignored.
            switch (e.PropertyName)
            {
                case "DefaultCurrencyUnit":
                    UpdateDefaultCurrencyUnit();
                    break;
                case "DefaultDestinationScale":
                    UpdateDefaultScale();
                    break;
                default:
                    // Nothing to do.
                    break;
            }
        }

        #endregion GenericChangeTrackerBase<IRatDocument> Overrides
        //------------------------------------------------------------------------------------------
        #region Methods

        private void UpdateDefaultCurrencyUnit()
        {
            // Every DefaultReportCurrency variable is refreshed, not just the first, and each
            // one's text is recomputed from the document's DefaultCurrency at the moment of the
            // change.
            var defaultCurrencyUnitVariables = _reportVariablesContainer.ReportVariables.Where(v => v.VariableType == ReportVariableType.DefaultReportCurrency);

            foreach (var variable in defaultCurrencyUnitVariables)
                variable.Value = _currencyValueProvider.GetCurrencyValue(_sourceDocumentContainer.Document.DefaultCurrency, _sourceDocumentContainer.Document);
        }

        private void UpdateDefaultScale()
        {
            // Only the first DefaultReportScale variable is refreshed; if there is none, the
            // change has no effect.
            var defaultScaleVariable = _reportVariablesContainer.ReportVariables.FirstOrDefault(v => v.VariableType == ReportVariableType.DefaultReportScale);
            
            if (defaultScaleVariable != null)
            {
                // The scale is read back from the source document's AuthorSettings rather than
                // from the event sender, so this assumes the tracked settings belong to that
                // document.
                defaultScaleVariable.Value = _scaleValueProvider.GetScaleValue(_sourceDocumentContainer.Document.AuthorSettings.DefaultDestinationScale, _sourceDocumentContainer.Document);
            }
        }

        #endregion Methods

        //------------------------------------------------------------------------------------------
    }
}
