/*
 * Picks the scale in which a numeric tag's source data is expressed. It follows
 * DestinationScaleSelector except for percentage types, where the answer depends on the data
 * adaptor: hundredths for ManualDataAdaptor and absolute for any other. Monetary types get a clone
 * of the document's default source scale, and other numeric types get absolute.
 */
namespace Tagging.Scales.FixedFormat
{
    using EnsureThat;

    using System;

    using Data;
    using Services;

    internal class SourceScaleSelector : ISourceScaleSelector
    {
        private readonly IPercentageTypeDetector _percentageTypeDetector;

        public SourceScaleSelector(IPercentageTypeDetector percentageTypeDetector)
        {
            Ensure.That(percentageTypeDetector, "percentageTypeDetector").IsNotNull();

            this._percentageTypeDetector = percentageTypeDetector;
        }

        public IScale GetSourceScale(IScale defaultDocumentSorceDataScale, string typeName, NumericTypeEnum numericType, string dataAdaptorType)
        {
            Ensure.That(defaultDocumentSorceDataScale, "defaultDocumentSorceDataScale").IsNotNull();
            Ensure.That(typeName, "typeName").IsNotNullOrEmpty();
            Ensure.That(dataAdaptorType, "dataAdaptorType").IsNotNullOrEmpty();

            // A non-numeric tag has no scale, so the request throws.
            if (numericType == NumericTypeEnum.NotSet)
            {
                throw new InvalidOperationException("Scale value is requested for a non-numeric tag.");
            }

            if (this._percentageTypeDetector.IsPercentageType(typeName))
            {
                // Example: a percent type from ManualDataAdaptor yields Hundredths, while the same
                // type from any other adaptor yields Absolute.
                return this.IsManualDataAdaptor(dataAdaptorType) ? Scale.Hundredths : Scale.Absolute;
            }

            if (numericType != NumericTypeEnum.Monetary)
            {
                return Scale.Absolute;
            }

            return (IScale)defaultDocumentSorceDataScale.Clone();
        }

        private bool IsManualDataAdaptor(string dataAdaptorType)
        {
            // The adaptor is matched by comparing full type name strings, so callers must pass the
            // namespace-qualified name.
            return dataAdaptorType == typeof(ManualDataAdaptor).FullName;
        }
    }
}
