/*
 * Declares currency handling for tags: whether a tag's currency may change, given the current
 * table's Z dimension members, and extracting a currency for an anchor.
 */
namespace Tagging.Contracts.Units
{
    using System.Collections.Generic;

    using Data;
    using JetBrains.Annotations;

    public interface IMultiCurrencyService
    {
        bool CanTagCurrencyBeChanged(
            [NotNull] IXbrlTag tag,
            [NotNull] IReadOnlyCollection<BaseDomainMemberReference> currentTableZDimensionMembers);

        /// <summary>
        /// The monetary value is passed by ref and may be null, so an implementation can replace
        /// the caller's string.
        /// </summary>
        void TryExtractCurrency([NotNull] string anchorId, [CanBeNull] ref string monetaryValue);
    }
}
