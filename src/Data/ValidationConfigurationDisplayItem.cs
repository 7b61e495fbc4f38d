using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;

namespace Data
{
    /// <summary>
    ///     Represents the container for <c>TaxonomySelectorItem</c> item.
    /// </summary>
    public sealed class ValidationConfigurationDisplayItem
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ValidationConfigurationDisplayItem"/> class.
        /// </summary>
        /// <param name="jurisdiction">The jurisdiction.</param>
        /// <param name="authority">The selector item representing the <c>regulatory authority</c>.</param>
        public ValidationConfigurationDisplayItem(TaxonomySelectorItem jurisdiction, TaxonomySelectorItem authority)
        {
            Ensure.That(jurisdiction, "jurisdiction").IsNotNull();
            Ensure.That(authority, "authority").IsNotNull();

            Jurisdiction = jurisdiction;
            // Only scalar values of the authority are copied; the authority itself is not kept,
            // unlike the jurisdiction.
            Name = authority.Label;
            AuthorityId = authority.UniqueId;
            AllowedTaxonomyEntries = authority.SubmittableTaxonomyEntriesPerDocument;
            DoesSupportInlineXbrlAboveThanFirstVersion = authority.DoesSupportInlineXbrlAboveThanFirstVersion;
            // The validation items are materialised once here, so later changes to the authority's
            // children are not reflected in this instance.
            TaxonomyValidationItems = GetTaxonomyValidationItems(authority).ToReadOnly();
        }

        /// <summary>
        ///     Get the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Get the jurisdiction.
        /// </summary>
        /// <value>
        /// The jurisdiction.
        /// </value>
        public TaxonomySelectorItem Jurisdiction { get; }

        /// <summary>
        /// Get the authority identifier.
        /// </summary>
        /// <value>
        /// The authority identifier.
        /// </value>
        public string AuthorityId { get; }

        /// <summary>
        ///     Get the number of allowed taxonomy entries.
        /// </summary>
        /// <value>
        ///     The allowed taxonomy entries.
        /// </value>
        public int AllowedTaxonomyEntries { get; }

        /// <summary>
        /// Gets a value indicating whether this instance does support inline XBRL above than first version.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance does support inline XBRL above than first version; otherwise, <c>false</c>.
        /// </value>
        public bool DoesSupportInlineXbrlAboveThanFirstVersion { get; }

        /// <summary>
        /// Gets the validation items.
        /// </summary>
        /// <value>
        /// The validation items.
        /// </value>
        public IReadOnlyCollection<TaxonomyValidationItem> TaxonomyValidationItems { get; }

        public override bool Equals(object obj)
        {
            // Equality is decided by Name alone, so two items with the same label but different
            // authority ids or jurisdictions compare equal; hash codes follow the same rule.
            return obj is ValidationConfigurationDisplayItem item && this.Name == item.Name;
        }

        public override int GetHashCode()
        {
            // A null or empty name hashes to 0, so items without a name stay consistent with
            // Equals, where two null names compare equal.
            return string.IsNullOrEmpty(Name) ? 0 : Name.GetHashCode();
        }

        /// <summary>
        /// Walks two levels of the authority tree, groups and then their children, and yields only
        /// licensed children, keeping their group as context. An authority with no children gives
        /// an empty collection.
        /// </summary>
        private static IEnumerable<TaxonomyValidationItem> GetTaxonomyValidationItems(TaxonomySelectorItem authority)
        {
            foreach (var taxonomyGroup in authority.Children)
            {
                foreach (var t in taxonomyGroup.Children.Where(t => t.IsLicensed))
                {
                    yield return new TaxonomyValidationItem(taxonomyGroup, t);
                }
            }
        }
    }
}
