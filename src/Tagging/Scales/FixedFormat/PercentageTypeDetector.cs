/*
 * Treats a type name as a percentage type when it contains the text PERCENT anywhere, ignoring
 * case, so percentItemType matches; a null or empty name throws.
 */
namespace Tagging.Scales.FixedFormat
{
    using Common.Extensions;

    using EnsureThat;

    internal class PercentageTypeDetector : IPercentageTypeDetector
    {
        private const string PercentageTypeString = "PERCENT";

        public bool IsPercentageType(string typeName)
        {
            Ensure.That(typeName, "typeName").IsNotNullOrEmpty();

            return typeName.ContainsOrdinalIgnoreCase(PercentageTypeString);
        }
    }
}
