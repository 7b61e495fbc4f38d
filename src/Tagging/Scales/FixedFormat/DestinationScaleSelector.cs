/*
 * Picks the destination scale for a numeric tag from its type name and numeric kind. Percentage
 * types get hundredths, other non-monetary types get absolute, and monetary types get a clone of
 * the supplied default.
 */
namespace Tagging.Scales.FixedFormat
{
    using System;

    using EnsureThat;

    using Data;

    internal class DestinationScaleSelector : IDestinationScaleSelector
    {
        private readonly IPercentageTypeDetector _percentageTypeDetector;

        public DestinationScaleSelector(IPercentageTypeDetector percentageTypeDetector)
        {
            Ensure.That(percentageTypeDetector, "percentageTypeDetector").IsNotNull();

            this._percentageTypeDetector = percentageTypeDetector;
        }

        public IScale GetDestinationScale(IScale defaultScale, string typeName, NumericTypeEnum numericType)
        {
            Ensure.That(defaultScale, "defaultScale").IsNotNull();
            Ensure.That(typeName, "typeName").IsNotNullOrEmpty();

            // NotSet marks a non-numeric tag, and asking for its scale throws.
            if (numericType == NumericTypeEnum.NotSet)
            {
                throw new InvalidOperationException("Scale value is requested for a non-numeric tag.");
            }

            // This check comes first, so a percent type name yields hundredths even when its
            // numeric kind is Monetary.
            if (this._percentageTypeDetector.IsPercentageType(typeName))
            {
                return Scale.Hundredths;
            }

            if (numericType != NumericTypeEnum.Monetary)
            {
                return Scale.Absolute;
            }

            // A clone is returned, not the default instance itself.
            return (IScale)defaultScale.Clone();
        }
    }
}
