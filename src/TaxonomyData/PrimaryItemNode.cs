using System.Collections.Generic;

namespace TaxonomyData {
    /// <summary>
    /// Primary item in a definition tree; its parent is either another primary item or the section
    /// node.
    /// </summary>
    public class PrimaryItemNode : DefinitionNode {
        public DefinitionNode Parent { get; set; }

        /// <summary>
        /// Children are not kept in sync with their Parent; both must be set by the caller.
        /// </summary>
        public ICollection<PrimaryItemNode> Children { get; set; } = new List<PrimaryItemNode>();

        /// <summary>
        /// A HashSet relies on HypercubeReference value equality, so a duplicate reference is
        /// stored once.
        /// </summary>
        public ISet<HypercubeReference> Hypercubes { get; set; } = new HashSet<HypercubeReference>();

        /// <summary>
        /// The section node is any node whose parent is a table, below the root node. Getter does not work at the Root node level. 
        /// </summary>
        /// <returns>Section.</returns>
        public string GetSectionRef() {
            // Throws when the topmost primary item has no parent.
            return this.GetSectionNode().Id;
        }

        public DefinitionNode GetSectionNode() {
            return this.GetMainPrimaryItem().Parent;
        }

        /// <summary>
        /// Climbs while the parent is still a PrimaryItemNode and returns the last one, whose
        /// parent is the section.
        /// </summary>
        public PrimaryItemNode GetMainPrimaryItem() {
            if (!(this.Parent is PrimaryItemNode)) { return this; }

            PrimaryItemNode node = this;
            PrimaryItemNode pn = this.Parent as PrimaryItemNode;
            while (pn != null) {
                node = pn;
                pn = pn.Parent as PrimaryItemNode;
            }

            return node;
        }

        /// <summary>
        /// The same set instance is shared by the whole subtree, so adding to one node's set
        /// changes it for all of them.
        /// </summary>
        public void SetHypercubes(ISet<HypercubeReference> hypercubeReferences) {
            this.Hypercubes = hypercubeReferences;
            foreach (PrimaryItemNode child in this.Children) {
                child.SetHypercubes(hypercubeReferences);
            }
        }
    }
}
