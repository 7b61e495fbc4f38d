using System;

namespace TaxonomyData {
    /// <summary>
    /// Reference from a primary item to a hypercube within a section role.
    /// </summary>
    public sealed class HypercubeReference : IEquatable<HypercubeReference>, ICloneable {
        public HypercubeReference() { }

        /// <summary>
        /// HypercubeHrefId is the section id and hypercube id joined by "/", e.g. "s1" and "hc1"
        /// give "s1/hc1".
        /// </summary>
        public HypercubeReference(HypercubeNode hypercubeNode, string sectionId) {
            this.HypercubeRoleId = sectionId;
            this.HypercubeHrefId = sectionId + "/" + hypercubeNode.Id;
            this.HypercubeReferenceType = hypercubeNode.ConjunctionType;
        }

        /// <summary>
        /// Id referencing a hypercube existing in the HypercubeNodes list (namesake property).
        /// </summary>
        public string HypercubeHrefId { get; set; }

        /// <summary>
        /// Conjunction type (all or notall) along with which the hypercube should be used. 
        /// </summary>
        public HypercubeReferenceType HypercubeReferenceType {
            get; set;
        }

        /// <summary>
        /// Role to which a hypercube reference belongs. Does not link to hypercube. 
        /// </summary>
        public string HypercubeRoleId {
            get; set;
        }

        public bool Equals(HypercubeReference other) {
            // && binds tighter than ||, so all three fields must match unless both are the same
            // instance.
            return other != null && (ReferenceEquals(this, other) || HypercubeHrefId == other.HypercubeHrefId
                                                                  && HypercubeReferenceType == other.HypercubeReferenceType
                                                                  && HypercubeRoleId == other.HypercubeRoleId);
        }

        public override bool Equals(object obj) {
            return Equals(obj as HypercubeReference);
        }

        public override int GetHashCode() {
            // Throws if either id is null, unlike Equals, which tolerates nulls.
            return ((((17 * 23 + HypercubeHrefId.GetHashCode()) * 23) + HypercubeRoleId.GetHashCode()) * 23) + HypercubeReferenceType.GetHashCode();
        }

        public override string ToString() {
            return $"{this.HypercubeRoleId} : {this.HypercubeHrefId} : {this.HypercubeReferenceType}";
        }

        /// <summary>
        /// All fields are strings or enums, so a field-by-field copy is a complete copy.
        /// </summary>
        public object Clone() {
            return new HypercubeReference {
                HypercubeHrefId = this.HypercubeHrefId,
                HypercubeReferenceType = this.HypercubeReferenceType,
                HypercubeRoleId = this.HypercubeRoleId
            };
        }
    }
}
