/*
 * Chooses how many significant decimals a numeric taxonomy type gets: 2 for percentage types, 4
 * for the xbrli pure and decimal item types, and 0 otherwise. The percentage test is delegated to
 * the shared detector and runs first.
 */
namespace Tagging.Scales.FixedFormat
{
    using EnsureThat;

    using System.Collections.Generic;

    using Data;

    internal class SignificantDecimalsSelector : ISignificantDecimalsSelector
    {
        internal const uint PercentSignificantDecimals = 2;
        internal const uint PureAndDecimalSignificantDecimals = 4;

        private readonly IPercentageTypeDetector _percentageTypeDetector;

        public SignificantDecimalsSelector(IPercentageTypeDetector percentageTypeDetector)
        {
            Ensure.That(percentageTypeDetector, "percentageTypeDetector").IsNotNull();

            this._percentageTypeDetector = percentageTypeDetector;
        }

        public uint GetSignificantDecimals(string taxonomyNodeType, ApplicationTaxonomy taxonomy, string tableCode, IEnumerable<CellCode> cellCodes)
        {
            Ensure.That(taxonomyNodeType, "taxonomyNodeType").IsNotNullOrEmpty();

            return GetDefaultSignificantDecimals(taxonomyNodeType);
        }

        private uint GetDefaultSignificantDecimals(string taxonomyNodeType)
        {
            // Example: xbrli:decimalItemType contains no PERCENT, fails this test and gets 4
            // below, while xbrli:monetaryItemType fails both tests and gets 0.
            if (this.IsPercentageType(taxonomyNodeType))
            {
                return PercentSignificantDecimals;
            }

            if (IsPureOrDecimalType(taxonomyNodeType))
            {
                return PureAndDecimalSignificantDecimals;
            }

            return 0;
        }

        private bool IsPercentageType(string type)
        {
            return this._percentageTypeDetector.IsPercentageType(type);
        }

        private static bool IsPureOrDecimalType(string type)
        {
            // The comparison is exact and case-sensitive and includes the xbrli prefix, so the
            // same type under another prefix falls through to 0.
            return type == "xbrli:pureItemType"
                   || type == "xbrli:decimalItemType";
        }
    }
}
