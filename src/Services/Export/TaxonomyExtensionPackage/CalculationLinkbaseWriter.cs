/*
 * Writes calculation linkbase sections as a locator for each root that has children, followed by
 * summation-item arcs from parent to weighted child, written depth-first. One order counter runs
 * from the section start through every root and every recursion level, so the arcs in a section
 * carry increasing orders. Zero-weight nodes get no arc, and their children are attached to the
 * nearest weighted ancestor.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Calculations.Contracts.Models;
using Common.Extensions;

namespace Services.Export.TaxonomyExtensionPackage
{
    internal sealed class CalculationLinkbaseWriter : TaxonomyExtensionFileWriterBase, ICalculationLinkbaseWriter
    {
        public CalculationLinkbaseWriter(ExtensionPackageWriterContext context) : base(context)
        {
        }

        public void WriteCalculationSection(
            IReadOnlyCollection<CalculationNode> calculations,
            string sectionUri)
        {
            // An empty collection, or one whose roots are all childless, writes nothing, so no
            // empty calculationLink element is produced.
            if (calculations.All(c => c.Children.IsEmpty()))
            {
                return;
            }

            WriteLinkRoleStartElement("calculationLink", sectionUri);
            WriteCalculationsToSectionStart(calculations, order: 1);
            Writer.WriteEndElement();
        }

        protected override string GetEntryName(string path)
        {
            return Path.Combine(path, ExtensionPackageFileNameBase + "_cal.xml");
        }

        private void WriteCalculationsToSectionStart(IEnumerable<CalculationNode> calculations, int order)
        {
            // Aggregate passes the order returned for one root into the next. For example, roots A
            // (children B, C) and D (child E) give B order 2, C order 3 and E order 4.
            calculations.Aggregate(order, (current, node) => WriteStartNodeInSection(node, current));
        }

        private int WriteStartNodeInSection(CalculationNode calculationNode, int order)
        {
            if (calculationNode.Children.IsEmpty())
            {
                return order;
            }

            WriteLocatorElement(calculationNode.Value, string.Empty, null);
            return WriteCalculationNodes(calculationNode, calculationNode.Children, order);
        }

        private int WriteCalculationNodes(CalculationNode parentNode, IEnumerable<CalculationNode> children, int order)
        {
            foreach (var child in children)
            {
                // A zero-weight child gets no arc, and its children are written against the same
                // parentNode, so A→X(weight 0)→Y yields the single arc A→Y.
                if (child.Weight == 0)
                {
                    order = WriteCalculationNodes(parentNode, child.Children, order);
                }
                else
                {
                    order++;
                    // Invariant culture keeps the weight text independent of the machine's locale.
                    WriteNode("http://www.xbrl.org/2003/arcrole/summation-item", child.Value, parentNode.Value, string.Empty, string.Empty, order > 1, order, child.Weight.ToString(CultureInfo.InvariantCulture), child.SourceId);
                    order = WriteCalculationNodes(child, child.Children, order);
                }
            }

            return order;
        }
    }
}
