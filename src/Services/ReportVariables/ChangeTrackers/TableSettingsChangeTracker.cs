/*
 * Keeps formatted report variables in step with the source document's table settings.
 * GetObjectToTrack names the document's TableSettings as the object whose property changes arrive
 * here, and each change is routed by property name to one of three update methods. Each method
 * filters the report variables container by variable type and rewrites the Value of every match,
 * using a value provider and the current document from the source document container. Property
 * names not listed in the switch are ignored.
 */
using System.ComponentModel;
using System.Linq;
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;

namespace Services.ReportVariables.ChangeTrackers
{
    internal sealed class TableSettingsChangeTracker : GenericChangeTrackerBase<IRatDocument>, IDocumentChangeTracker
    {
        private readonly IReportVariablesSourceDocumentContainer _sourceDocumentContainer;
        private readonly IReportVariablesContainer _reportVariablesContainer;
        private readonly IDateValueProvider _dateValueProvider;
        private readonly ICurrencyValueProvider _currencyValueProvider;
        private readonly IScaleValueProvider _scaleValueProvider;

        public TableSettingsChangeTracker(IReportVariablesSourceDocumentContainer sourceDocumentContainer,
                                          IReportVariablesContainer reportVariablesContainer,
                                          IDateValueProvider dateValueProvider,
                                          ICurrencyValueProvider currencyValueProvider,
                                          IScaleValueProvider scaleValueProvider)
        {
            Ensure.That(sourceDocumentContainer, "sourceDocumentContainer").IsNotNull();
            Ensure.That(reportVariablesContainer, "reportVariablesContainer").IsNotNull();
            Ensure.That(dateValueProvider, "dateValueProvider").IsNotNull();
            Ensure.That(currencyValueProvider, "currencyValueProvider").IsNotNull();
            Ensure.That(scaleValueProvider, "scaleValueProvider").IsNotNull();

            _sourceDocumentContainer = sourceDocumentContainer;
            _reportVariablesContainer = reportVariablesContainer;
            _dateValueProvider = dateValueProvider;
            _currencyValueProvider = currencyValueProvider;
            _scaleValueProvider = scaleValueProvider;
        }

        protected override INotifyPropertyChanged GetObjectToTrack(IRatDocument document)
        {
            return document.TableSettings;
        }

        protected override void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as literal strings, so renaming a TableSettings property
            // without updating these cases stops the refresh without any error.
            switch (e.PropertyName)
            {
                case "PeriodLabelStyle":
                    UpdatePeriodLabelStyle();
                    break;
                case "CurrencySymbolOrISOOption":
                    UpdateCurrencySymbolOrIsoOption();
                    break;
                // A change to any of these six header strings leads to the same recompute of the
                // scale variables.
                case "HeaderTextAbsoluteString":
                case "HeaderTextHundredthOrPercentageString":
                case "HeaderTextThousandsString":
                case "HeaderTextMillionsString":
                case "HeaderTextShortScaleBillionsString":
                case "HeaderTextShortScaleTrillionsString":
                    UpdateScale();
                    break;
            }
        }

        private void UpdatePeriodLabelStyle()
        {
            // Both period heading variables take the period's start date, formatted with the
            // current label style.
            var periodVariables = _reportVariablesContainer.ReportVariables.Where(v => v.VariableType == ReportVariableType.CurrentPeriodHeading || v.VariableType == ReportVariableType.PriorPeriodHeading);

            foreach (var periodVariable in periodVariables)
            {
                // Single throws if no period, or more than one, has the variable's RootItemID, so
                // each period heading variable must point at exactly one period in the document.
                XbrlPeriod actualPeriod =
                    _sourceDocumentContainer.Document.Periods.Single(p => p.Id == periodVariable.RootItemID);

                // The label style is read from the container's document rather than from the
                // sender, so the value reflects that document's current TableSettings.
                periodVariable.Value = _dateValueProvider.GetFormattedDate(actualPeriod.StartDate, _sourceDocumentContainer.Document.TableSettings.PeriodLabelStyle);
            }
        }

        private void UpdateCurrencySymbolOrIsoOption()
        {
            var currencyVariables = _reportVariablesContainer.ReportVariables.Where(v => v.VariableType == ReportVariableType.DefaultReportCurrency);

            foreach (var currencyVariable in currencyVariables)
            {
                // The changed option is not passed directly; the provider gets the DefaultCurrency
                // together with the whole document, and every DefaultReportCurrency variable
                // receives the same result.
                currencyVariable.Value = _currencyValueProvider.GetCurrencyValue(_sourceDocumentContainer.Document.DefaultCurrency, _sourceDocumentContainer.Document);
            }
        }

        private void UpdateScale()
        {
            var scaleVariables = _reportVariablesContainer.ReportVariables.Where(variable => variable.VariableType == ReportVariableType.DefaultReportScale);

            foreach (var scaleVariable in scaleVariables)
            {
                // The scale comes from AuthorSettings rather than TableSettings; only header text
                // changes trigger this, so a change to DefaultDestinationScale itself is not
                // handled by this class.
                scaleVariable.Value = _scaleValueProvider.GetScaleValue(_sourceDocumentContainer.Document.AuthorSettings.DefaultDestinationScale, _sourceDocumentContainer.Document);
            }
        }
    }
}
