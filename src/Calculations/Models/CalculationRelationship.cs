/*
 * Links a parent and a child calculation node with their taxonomy nodes and the tag anchors of
 * each side. This lets callers reach every anchor that the relationship touches.
 */
namespace Calculations.Models {
    using System.Collections.Generic;
    using System.Linq;
    using Calculations.Contracts.Models;
    using Common.Extensions;
    using TaxonomyData;
    using Data;
    using EnsureThat;

    /// <summary>
    /// Immutable after construction. All six arguments must be non-null, but the anchor collections
    /// may be empty. The collections are held as passed and are not copied.
    /// </summary>
    internal sealed class CalculationRelationship {
        public CalculationRelationship(
            CalculationNode parentCalculationNode,
            TaxonomyNode parentTaxonomyNode,
            CalculationNode childCalculationNode,
            TaxonomyNode childTaxonomyNode,
            IReadOnlyCollection<ITagAnchor> parentTagAnchors,
            IReadOnlyCollection<ITagAnchor> childTagAnchors) {
            // Arguments.
            Ensure.That(parentCalculationNode, nameof(parentCalculationNode)).IsNotNull();
            Ensure.That(parentTaxonomyNode, nameof(parentTaxonomyNode)).IsNotNull();
            Ensure.That(childCalculationNode, nameof(childCalculationNode)).IsNotNull();
            Ensure.That(childTaxonomyNode, nameof(childTaxonomyNode)).IsNotNull();
            Ensure.That(parentTagAnchors, nameof(parentTagAnchors)).IsNotNull();
            Ensure.That(childTagAnchors, nameof(childTagAnchors)).IsNotNull();

            ParentCalculationNode = parentCalculationNode;
            ParentTaxonomyNode = parentTaxonomyNode;
            ChildCalculationNode = childCalculationNode;
            ChildTaxonomyNode = childTaxonomyNode;
            ParentTagAnchors = parentTagAnchors;
            ChildTagAnchors = childTagAnchors;
        }

        public CalculationNode ParentCalculationNode { get; }
        public TaxonomyNode ParentTaxonomyNode { get; }

        public CalculationNode ChildCalculationNode { get; }
        public TaxonomyNode ChildTaxonomyNode { get; }

        public IReadOnlyCollection<ITagAnchor> ParentTagAnchors { get; }
        public IReadOnlyCollection<ITagAnchor> ChildTagAnchors { get; }

        /// <summary>
        /// Parent anchor IDs come first, then child anchor IDs. Concat does not remove duplicates,
        /// so an anchor in both collections appears twice. For example, parent anchors {a} and
        /// child anchors {a, b} give a, a, b.
        /// </summary>
        public IReadOnlyCollection<string> GetAllTagAnchorIds() {
            return ParentTagAnchors.Concat(ChildTagAnchors).Select(ta => ta.Id).ToReadOnly();
        }
    }
}
