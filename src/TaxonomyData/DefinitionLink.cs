/*
 * Holds one definition link: its role, the raw XML arcs and locators, and their processed forms.
 * Equality and hashing use only the Role string, which ToString returns. Two links with the same
 * role therefore compare equal even though each gets its own GUID Id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TaxonomyData
{
    public class DefinitionLink : IEquatable<DefinitionLink>
    {
        public string Id { get; private set; }
        public string Role { get; set; }
        public List<XElement> RawArcs { get; set; }
        public List<XElement> RawLocators { get; set; }
        public List<DefinitionArc> Arcs { get; set; }
        public List<TaxonomyNode> ProcessedLocators { get; set; }
        public int DependencyRank { get; set; }

        public DefinitionLink()
        {
            // The Id is a fresh GUID for each instance and plays no part in equality or hashing.
            Id = Guid.NewGuid().ToString();

            // Arcs is not created here, so it stays null until a caller assigns it.
            RawArcs = new List<XElement>();
            RawLocators = new List<XElement>();
            ProcessedLocators = new List<TaxonomyNode>();
        }

        /// <summary>
        /// The hash is built from Role alone, matching Equals, so links with equal roles land in
        /// the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is DefinitionLink)) return false;
            return Equals((DefinitionLink) obj);
        }

        public bool Equals(DefinitionLink other)
        {
            return ToString() == other.ToString();
        }

        public override string ToString()
        {
            return Role;
        }
    }
}
