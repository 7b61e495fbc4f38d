/*
 * Holds a namespace alias and URI pair, with value equality over both strings, a matching hash and
 * a memberwise copy.
 */
using System;

namespace TaxonomyData {
    public sealed class NamespaceReference : IEquatable<NamespaceReference>, ICloneable{
        public string Alias { get; set; }

        public string Uri { get; set; }

        public bool Equals(NamespaceReference other) {
            return other != null && (ReferenceEquals(this, other) || this.Alias == other.Alias && this.Uri == other.Uri);
        }

        public override bool Equals(object obj) {
            return this.Equals(obj as NamespaceReference);
        }

        public override int GetHashCode() {
            // A null part hashes as 0, and scaling the alias hash by 397 before the XOR usually
            // keeps swapped alias and URI values apart.
            return ((this.Alias?.GetHashCode() ?? 0) * 397) ^ (this.Uri?.GetHashCode() ?? 0);
        }

        public object Clone() {
            return this.MemberwiseClone();
        }
    }
}
