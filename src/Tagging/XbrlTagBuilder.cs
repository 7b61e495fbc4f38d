/*
 * Builds one XBRL tag step by step through a fluent interface, each setter returning the builder
 * so calls can be chained, with GetTag returning the tag being filled. The tag is created by the
 * factory in the constructor and changed in place. Order matters: SetTaxonomyNode derives the data
 * type from the node's type name, and SetUnit only takes effect once that data type is numeric, so
 * the node must be set before the unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.Validation;
using Tagging.Contracts;
using TaxonomyData;

namespace Tagging
{
    internal sealed class XbrlTagBuilder : IXbrlTagBuilder
    {
        private readonly IValidationService _validationService;
        private readonly IXbrlTag _tag;

        public XbrlTagBuilder(string id, bool isFixedFormatDocument, IValidationService validationService, IXbrlTagFactory xbrlTagFactory)
        {
            Ensure.That(id, nameof(id)).IsNotNullOrEmpty();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(xbrlTagFactory, nameof(xbrlTagFactory)).IsNotNull();

            _tag = xbrlTagFactory.Create(id, isFixedFormatDocument);
            _validationService = validationService;
        }

        public IXbrlTag GetTag() => _tag;

        public IXbrlTagBuilder SetDocumentSegment(Guid segmentId)
        {
            _tag.DocumentSegmentId = segmentId;
            return this;
        }

        /// <summary>
        /// SetNode must run before SetDataType and SetReversedSignageConventionUsage, because both
        /// read the type name it writes to the tag.
        /// </summary>
        public IXbrlTagBuilder SetTaxonomyNode(ApplicationTaxonomy taxonomy, TaxonomyNodeBase node)
        {
            SetTaxonomy(taxonomy);
            SetNode(taxonomy, node);
            SetDataType(taxonomy);
            SetReversedSignageConventionUsage(taxonomy);

            return this;
        }

        public IXbrlTagBuilder SetSegmentAndScenarioContent(
            ContextElementType contextElement,
            IEnumerable<HypercubeNode> hypercubeList,
            IEnumerable<BaseDomainMemberReference> selectedDimensionList)
        {
            // When no context is given, the first enabled hypercube whose dimensions are all
            // complete decides it; if none qualifies the result stays NotSet and neither content
            // list is touched, because the switch has no case for it.
            var context = contextElement == ContextElementType.NotSet ? GetValidHypercubeContext(hypercubeList) : contextElement;
            switch (context)
            {
                case ContextElementType.Segment:
                    // ToList snapshots the selected members, so later changes to the source
                    // sequence do not reach the tag.
                    _tag.SegmentContent = selectedDimensionList.ToList();
                    break;
                case ContextElementType.Scenario:
                    _tag.ScenarioContent = selectedDimensionList.ToList();
                    break;
            }

            return this;
        }

        public IXbrlTagBuilder SetEntity(XbrlEntity entity)
        {
            _tag.EntityReference = entity;
            return this;
        }

        public IXbrlTagBuilder SetPeriod(XbrlPeriod period)
        {
            _tag.PeriodReference = period;
            return this;
        }

        public IXbrlTagBuilder SetUnit(XbrlUnit unit)
        {
            // A null unit or a non-numeric data type leaves any existing unit reference unchanged.
            if (_tag.DataType == DataType.Numeric && unit != null)
            {
                _tag.UnitRef = unit.Id;
                _tag.UnitReference = unit;
            }

            return this;
        }

        private void SetTaxonomy(ApplicationTaxonomy taxonomy)
        {
            _tag.TaxonomyId = taxonomy.UniqueId;
            _tag.TaxonomySchemaReference = taxonomy.SchemaReference;
            _tag.TaxonomySchemaName = taxonomy.SchemaName;
        }

        private void SetNode(ApplicationTaxonomy taxonomy, TaxonomyNodeBase node)
        {
            _tag.ElementName = node.Name;
            _tag.XbrlTypeName = GetTaxonomyNodeType(node);
            _tag.LabelRole = node.LabelType.ToString();
            _tag.XbrlId = node.Id;

            // Core section ids are recorded only for concrete TaxonomyNode instances in taxonomies
            // that are not data point models.
            if (!taxonomy.IsDataPointModel && node is TaxonomyNode taxonomyNode)
            {
                _tag.CoreSectionNodeId = taxonomyNode.GetSectionNode().Id;
            }
        }

        private string GetTaxonomyNodeType(TaxonomyNodeBase node)
        {
            // An overridden type definition wins: its base type is used instead of the node's own
            // type.
            return (node as TaxonomyNode)?.OverriddenTypeDefinition != null
                ? (node as TaxonomyNode)?.OverriddenTypeDefinition.BaseType
                : node.Type;
        }

        private void SetDataType(ApplicationTaxonomy taxonomy)
        {
            _tag.DataType = _validationService.GetTagDataType(_tag.XbrlTypeName, taxonomy);
        }

        private void SetReversedSignageConventionUsage(ApplicationTaxonomy taxonomy)
        {
            _tag.CanUseReversedSignageConvention = _validationService.CanUseReversedSignageConvention(_tag.XbrlTypeName, taxonomy);
        }

        private ContextElementType GetValidHypercubeContext(IEnumerable<HypercubeNode> hypercubes)
        {
            var context = hypercubes.FirstOrDefault(h => h.IsEnabled && AreAllDimensionsComplete(h));
            return context?.ContextElement ?? ContextElementType.NotSet;
        }

        private bool AreAllDimensionsComplete(HypercubeNode hypercube)
        {
            // All is true for an empty dimension list, so a hypercube without dimensions counts as
            // complete.
            return hypercube.Dimensions.All(dimension =>
                dimension.State == DimensionState.DefaultComplete || dimension.State == DimensionState.ExplicitComplete);
        }
    }
}
