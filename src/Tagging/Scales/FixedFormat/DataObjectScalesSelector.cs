/*
 * Fills in the scale settings of a newly created numeric data object by handing each value to an
 * injected collaborator and writing back what it returns. The collaborators run in a fixed order:
 * the source scale, then the significant decimals on the display format, then the destination
 * scale, and finally a monetary updater that may revise the object. The four collaborators are set
 * once in the constructor and reused on every call, and the class keeps no other state. The single
 * public entry point wraps the sequence in a notification pause, so the object changes in one
 * batch.
 */
namespace Tagging.Scales.FixedFormat
{
    using System.Collections.Generic;
    using EnsureThat;

    using Data;
    using Data.Interfaces;

    /// <summary>
    /// Sets the initial source scale, significant decimals and destination scale of a new numeric
    /// data object.
    /// </summary>
    internal sealed class DataObjectScalesSelector : IDataObjectScalesSelector
    {
        /// <summary>
        /// Its result is written unchanged to DestinationScale, and the monetary updater runs
        /// afterwards and may still change the object.
        /// </summary>
        private readonly IDestinationScaleSelector _destinationScaleSelector;

        private readonly ISourceScaleSelector _sourceScaleSelector;

        private readonly ISignificantDecimalsSelector _significantDecimalsSelector;

        /// <summary>
        /// The object is always handed to this updater, which decides for itself whether to act.
        /// </summary>
        private readonly IMonetaryDataObjectScalesUpdater _monetaryDataObjectScalesUpdater;

        public DataObjectScalesSelector(
            IDestinationScaleSelector destinationScaleSelector,
            ISourceScaleSelector sourceScaleSelector,
            ISignificantDecimalsSelector significantDecimalsSelector,
            IMonetaryDataObjectScalesUpdater monetaryDataObjectScalesUpdater)
        {
            // A missing dependency fails here at construction rather than at the first call.
            Ensure.That(destinationScaleSelector, "destinationScaleSelector").IsNotNull();
            Ensure.That(sourceScaleSelector, "sourceScaleSelector").IsNotNull();
            Ensure.That(significantDecimalsSelector, "significantDecimalsSelector").IsNotNull();
            Ensure.That(monetaryDataObjectScalesUpdater, "monetaryDataObjectScalesUpdater").IsNotNull();

            this._destinationScaleSelector = destinationScaleSelector;
            this._sourceScaleSelector = sourceScaleSelector;
            this._significantDecimalsSelector = significantDecimalsSelector;
            this._monetaryDataObjectScalesUpdater = monetaryDataObjectScalesUpdater;
        }

        /// <summary>
        /// conditionalValue may be empty but not null, and taxonomyNodeType must be non-empty; the
        /// selectors receive these values unchanged.
        /// </summary>
        public void InitializeScalesForDataObject(IGenericDataObject dataObject,
                                                  string taxonomyNodeType,
                                                  NumericTypeEnum numericType,
                                                  IAuthorSettings documentSettings,
                                                  ApplicationTaxonomy taxonomy,
                                                  string conditionalValue,
                                                  ICollection<CellCode> cellCodes)
        {
            // All argument checks run before the numeric-type test, so a NotSet object with a null
            // argument still throws.
            Ensure.That(dataObject, "dataObject").IsNotNull();
            Ensure.That(taxonomyNodeType, "taxonomyNodeType").IsNotNullOrEmpty();
            Ensure.That(documentSettings, "documentSettings").IsNotNull();
            Ensure.That(taxonomy, "taxonomy").IsNotNull();
            Ensure.That(conditionalValue, "conditionalValue").IsNotNull();
            Ensure.That(cellCodes, "cellCodes").IsNotNull();

            // Non-numeric objects are left untouched; the selectors would throw for them.
            if(IsNonNumeric(numericType))
            {
                // Returning before DisableNotifications means there is nothing to re-enable on
                // this path.
                return;
            }

            // Notifications are muted so listeners see one finished set of scales rather than each
            // step. An exception thrown before re-enabling leaves them muted.
            dataObject.DisableNotifications();

            // Source scale is set first because the adaptor type it reads is already on the
            // object.
            this.SetSourceScale(dataObject, documentSettings, taxonomyNodeType, numericType);
            // conditionalValue is passed on as the table code here as well.
            this.SetSignificantDecimals(dataObject, taxonomyNodeType, taxonomy, conditionalValue, cellCodes);
            // This replaces any destination scale the object already had.
            this.SetDestinationScale(dataObject, documentSettings, taxonomyNodeType, numericType);
            // Runs last so monetary objects in DPM documents can override the default destination
            // scale just chosen; conditionalValue is passed on as the table code.
            this.UpdateDestinationScale(dataObject, taxonomyNodeType, taxonomy, conditionalValue, cellCodes);

            // Reached only when every step succeeds; an exception in any step skips this call.
            dataObject.EnableNotifications();
        }

        /// <summary>
        /// NotSet is the only value that counts as non-numeric, and every other enum value goes
        /// through all four steps.
        /// </summary>
        private static bool IsNonNumeric(NumericTypeEnum numericType)
        {
            return numericType == NumericTypeEnum.NotSet;
        }

        private void SetDestinationScale(
            IGenericDataObject dataObject,
            IAuthorSettings documentSettings,
            string taxonomyNodeType,
            NumericTypeEnum numericType)
        {
            // With the shown DestinationScaleSelector, a percentage type gives hundredths, another
            // non-monetary type gives absolute, and a monetary type gives a clone of
            // DefaultDestinationScale.
            dataObject.DestinationScale =
                this._destinationScaleSelector.GetDestinationScale(
                    documentSettings.DefaultDestinationScale,
                    taxonomyNodeType,
                    numericType);
        }

        private void SetSourceScale(
            IGenericDataObject dataObject,
            IAuthorSettings documentSettings,
            string taxonomyNodeType,
            NumericTypeEnum numericType)
        {
            // The shown SourceScaleSelector requires a non-empty AdaptorType, and for a percentage
            // type it picks hundredths only when that type is the manual adaptor.
            dataObject.SourceScale =
                this._sourceScaleSelector.GetSourceScale(
                    documentSettings.DefaultSourceDataScale,
                    taxonomyNodeType,
                    numericType,
                    dataObject.AdaptorType);
        }

        private void SetSignificantDecimals(
            IGenericDataObject dataObject,
            string taxonomyNodeType,
            ApplicationTaxonomy taxonomy,
            string tableCode,
            IEnumerable<CellCode> cellCodes)
        {
            // This writes through DisplayFormat, so the object must already have one.
            dataObject.DisplayFormat.SignificantDecimals =
                this._significantDecimalsSelector.GetSignificantDecimals(taxonomyNodeType, taxonomy, tableCode, cellCodes);
        }

        /// <summary>
        /// conditionalValue here is the value the selector passes as tableCode elsewhere.
        /// </summary>
        private void UpdateDestinationScale(IGenericDataObject dataObject, string taxonomyNodeType, ApplicationTaxonomy taxonomy, string conditionalValue, IEnumerable<CellCode> cellCodes)
        {
            this._monetaryDataObjectScalesUpdater.UpdateScalesForDataObject(
                dataObject,
                taxonomyNodeType,
                taxonomy,
                conditionalValue,
                cellCodes);
        }
    }
}
