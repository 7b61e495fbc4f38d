/*
 * Builds an XBRL tag step by step. Each setter returns the builder so the calls can be chained
 * before GetTag. The setters cover segment, taxonomy node, context hypercubes and dimensions,
 * entity, period and unit.
 */
using Data;
using System.Collections.Generic;
using System;
using TaxonomyData;

namespace Tagging.Contracts
{
    public interface IXbrlTagBuilder
    {
        IXbrlTag GetTag();
        IXbrlTagBuilder SetDocumentSegment(Guid segmentId);
        IXbrlTagBuilder SetTaxonomyNode(ApplicationTaxonomy taxonomy, TaxonomyNodeBase node);
        IXbrlTagBuilder SetSegmentAndScenarioContent(ContextElementType contextElement, IEnumerable<HypercubeNode> hypercubeList, IEnumerable<BaseDomainMemberReference> selectedDimensionList);
        IXbrlTagBuilder SetEntity(XbrlEntity entity);
        IXbrlTagBuilder SetPeriod(XbrlPeriod period);
        IXbrlTagBuilder SetUnit(XbrlUnit unit);
    }
}
