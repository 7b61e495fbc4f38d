/*
 * Writes one section's hypercube into the shared definition and presentation linkbases. The
 * hypercube hangs under a parent node with an "all" arc, each dimension hangs under the hypercube,
 * and each domain hangs under its dimension or under a parent domain. Names that start with the
 * extension prefix are written only when they are reported. Those that are written are also added
 * to three sets, which the package writer later reads for labels and dimension defaults.
 * Definition and presentation order counters advance together as nodes are written.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using TaxonomyData;
using TaxonomyData.Extensions;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class TaxonomySectionHypercubesWriter : ITaxonomySectionHypercubesWriter
    {
        private const string DefinitionLinkRole = "definitionLink";
        private const string AllHypercubeArcRole = "http://xbrl.org/int/dim/arcrole/all";
        private const string ParentChildArcRole = "http://www.xbrl.org/2003/arcrole/parent-child";
        private const string HypercubeDimensionArcRole = "http://xbrl.org/int/dim/arcrole/hypercube-dimension";
        private const string DimensionDomainArcRole = "http://xbrl.org/int/dim/arcrole/dimension-domain";
        private const string DomainMemberArcRole = "http://xbrl.org/int/dim/arcrole/domain-member";
        /// <summary>
        /// The hypercube arc gets this order. Only arcs with a greater order pass true as the sixth
        /// argument to the definition writer.
        /// </summary>
        private const int DefinitionDominantHypercubeOrder = 1;

        private readonly IPresentationLinkbaseWriter _presentationLinkbaseWriter;
        private readonly IDefinitionLinkbaseWriter _definitionLinkbaseWriter;
        /// <summary>
        /// These reported-name filters apply only to names that start with _extensionPrefix; other
        /// dimensions and domains are never filtered by them.
        /// </summary>
        private readonly ISet<string> _reportedDomainNames;
        private readonly ISet<string> _reportedExtensionDimensionNames;
        private readonly string _extensionPrefix;

        public TaxonomySectionHypercubesWriter(
            IPresentationLinkbaseWriter presentationLinkbaseWriter,
            IDefinitionLinkbaseWriter definitionLinkbaseWriter,
            ISet<string> reportedDomainNames,
            ISet<string> reportedExtensionDimensionNames,
            string extensionPrefix)
        {
            _presentationLinkbaseWriter = presentationLinkbaseWriter;
            _definitionLinkbaseWriter = definitionLinkbaseWriter;
            _reportedDomainNames = reportedDomainNames;
            _reportedExtensionDimensionNames = reportedExtensionDimensionNames;
            _extensionPrefix = extensionPrefix;
        }

        /// <summary>
        /// These sets accumulate across every WriteSectionHypercubes call on this instance, so a
        /// node written for several sections appears once.
        /// </summary>
        public ISet<DefinitionNode> LinkbaseExtensionDomains { get; } = new HashSet<DefinitionNode>();

        public ISet<DefinitionNode> LinkbaseExtensionDimensions { get; } = new HashSet<DefinitionNode>();

        public ISet<DefinitionNode> LinkbaseExtensionHypercubes { get; } = new HashSet<DefinitionNode>();

        public void WriteSectionHypercubes(
            ApplicationTaxonomy taxonomy,
            TaxonomyNode parentNode,
            int presentationOrder,
            string sectionUri)
        {
            // When there is no hypercube or it has no dimensions, nothing is written, not even the
            // link role start or the locator.
            if (!taxonomy.TryGetSectionHypercube(sectionUri).Match(out HypercubeNode hypercube) ||
                hypercube.Dimensions.IsEmpty())
            {
                return;
            }

            _definitionLinkbaseWriter.WriteLinkRoleStartElement(DefinitionLinkRole, sectionUri);
            _definitionLinkbaseWriter.WriteLocatorElement(parentNode.Name, string.Empty, parentNode.Id);

            // Example: with presentationOrder 5, the hypercube arc gets definition order 1 and
            // presentation order 5, and the dimensions start at 2 and 6.
            var definitionOrder = DefinitionDominantHypercubeOrder;
            WriteNode(
                AllHypercubeArcRole,
                hypercube.Name,
                parentNode.Name,
                definitionOrder,
                presentationOrder,
                hypercube.Id,
                hypercube.ContextElement);

            if (hypercube.Name.StartsWith(_extensionPrefix))
            {
                LinkbaseExtensionHypercubes.Add(hypercube);
            }

            definitionOrder++;
            presentationOrder++;

            WriteDimensions(hypercube.Dimensions, hypercube.Name, definitionOrder, presentationOrder);
        }

        private void WriteNode(
            string definitionArcRole,
            string name,
            string parentName,
            int definitionOrder,
            int presentationOrder,
            string id = null,
            ContextElementType contextElementType = ContextElementType.Segment)
        {
            // Both linkbases get the same name, parent and id. Presentation arcs always pass true
            // and use presentationOrder.
            _definitionLinkbaseWriter.WriteNode(
                definitionArcRole,
                name,
                parentName,
                string.Empty,
                string.Empty,
                definitionOrder > DefinitionDominantHypercubeOrder,
                definitionOrder,
                id: id,
                contextElementType: contextElementType);

            _presentationLinkbaseWriter.WriteNode(
                ParentChildArcRole,
                name,
                parentName,
                string.Empty,
                string.Empty,
                true,
                presentationOrder,
                id: id);
        }

        private void WriteDimensions(
            IEnumerable<IDimensionNode> hypercubeDimensions,
            string parentName,
            int definitionOrder,
            int presentationOrder)
        {
            foreach (var hypercubeDimension in hypercubeDimensions)
            {
                // An extension dimension that is not reported is skipped together with all its
                // domains, and it is not added to LinkbaseExtensionDimensions.
                if (hypercubeDimension.Name.StartsWith(_extensionPrefix))
                {
                    if (!_reportedExtensionDimensionNames.Contains(hypercubeDimension.Name))
                    {
                        continue;
                    }

                    LinkbaseExtensionDimensions.Add((DefinitionNode)hypercubeDimension);
                }

                var sectionDomains = hypercubeDimension.GetAllDimensionDomains().ToList();

                // A dimension without domains is not written. It may still have been added to
                // LinkbaseExtensionDimensions above.
                if (sectionDomains.IsEmpty())
                {
                    continue;
                }

                WriteNode(
                    HypercubeDimensionArcRole,
                    hypercubeDimension.Name,
                    parentName,
                    definitionOrder,
                    presentationOrder,
                    hypercubeDimension.Id);
                // The counters are local ints, so increments inside WriteDomains do not come back
                // here. Example: dimension A at 2 with two domains at 4 and 5, then the next
                // dimension B at 3.
                definitionOrder++;
                presentationOrder++;

                WriteDomains(sectionDomains, hypercubeDimension, definitionOrder, presentationOrder);
            }
        }

        private void WriteDomains(
            IList<IDomainMemberNode> sectionDomains,
            IDimensionNode hypercubeDimension,
            int definitionOrder,
            int presentationOrder)
        {
            foreach (var domain in sectionDomains)
            {
                if (domain.Name.StartsWith(_extensionPrefix))
                {
                    // An extension domain is dropped only when every domain from GetAllDomains is
                    // neither reported nor a default.
                    if (domain.GetAllDomains()
                        .All(d => !_reportedDomainNames.Contains(d.Name) && !d.IsDefault))
                    {
                        continue;
                    }

                    LinkbaseExtensionDomains.Add((DefinitionNode)domain);
                }

                // The counters are incremented before writing, so the first domain is one above
                // the value passed in.
                definitionOrder++;
                presentationOrder++;

                string parentName;
                string arcRole;

                // A domain attached directly to the dimension gets a dimension-domain arc. Any
                // other domain gets a domain-member arc under the first listed domain whose
                // Children contain it, and First throws when no listed domain does.
                if (hypercubeDimension.Domains.Contains(domain))
                {
                    parentName = hypercubeDimension.Name;
                    arcRole = DimensionDomainArcRole;
                }
                else
                {
                    parentName = sectionDomains.First(d => d.Children.Contains(domain)).Name;
                    arcRole = DomainMemberArcRole;
                }

                WriteNode(arcRole, domain.Name, parentName, definitionOrder, presentationOrder, domain.Id);
            }
        }
    }
}
