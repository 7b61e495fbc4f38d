using EnsureThat;
using TaxonomyData;

namespace Calculations.Contracts.Models
{
    /// <summary>
    /// Represents a context which is required to be able to create a new extension tag in <see cref="ApplicationTaxonomy"/>.
    /// </summary>
    public sealed class CreateExtensionTagContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateExtensionTagContext"/> class.
        /// </summary>
        /// <param name="baseTaxonomyNode">The base taxonomy node.</param>
        /// <param name="value">The value.</param>
        /// <param name="label">The label.</param>
        /// <param name="id">The id.</param>
        /// <exception cref="EnsureException">Thrown when any <c>string</c> argument is <c>null</c> or blank.</exception>
        public CreateExtensionTagContext(TaxonomyNode baseTaxonomyNode, string value, string label, string id)
        {
            Ensure.That(baseTaxonomyNode, nameof(baseTaxonomyNode)).IsNotNull();
            Ensure.That(value, nameof(value)).IsNotNullOrWhiteSpace();
            Ensure.That(label, nameof(label)).IsNotNullOrWhiteSpace();
            Ensure.That(id, nameof(id)).IsNotNullOrWhiteSpace();

            BaseTaxonomyNode = baseTaxonomyNode;
            // The section id is read from the base node's section node at construction and not
            // refreshed later.
            SectionId = baseTaxonomyNode.GetSectionNode().Id;
            Value = value;
            Label = label;
            Id = id;
        }

        /// <summary>
        /// Gets a base taxonomy node.
        /// </summary>
        public TaxonomyNode BaseTaxonomyNode { get; }

        /// <summary>
        /// Gets a section id.
        /// </summary>
        public string SectionId { get; }

        /// <summary>
        /// Gets a value.
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Gets a label.
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// Gets an id.
        /// </summary>
        public string Id { get; }
    }
}
