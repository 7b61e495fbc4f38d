using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TaxonomyData {
    /// <summary>
    /// Encapsulates ExtendedLink XML element used in Linkbase, which describes a graph and has a type and role. 
    /// </summary>
    public class PresentationLink : IEquatable<PresentationLink> {
        #region properties
        /// <summary>
        /// A fresh GUID per instance; it plays no part in equality.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Role of this ExtendedLink. 
        /// </summary>
        public string Role { get; set; }

        /// <summary>
        /// List of XElement nodes for XML arcs (http://www.xbrl.org/2003/linkbase/presentationArc)
        /// </summary>
        public List<XElement> RawArcs { get; set; }

        /// <summary>
        /// List of XElement nodes for XML Locators (http://www.xbrl.org/2003/linkbase/loc)
        /// </summary>
        public List<XElement> RawLocators { get; set; }

        /// <summary>
        /// List of processed LinkbaseArcs.
        /// </summary>
        public List<LinkbaseArc> Arcs { get; set; }

        /// <summary>
        /// When Locators are processed, remains output: list of TaxonomyNodes for that ExtendedLink. 
        /// </summary>
        public List<TaxonomyNode> ProcessedLocators { get; set; }

        #endregion

        /// <summary>
        /// Arcs is not initialised here and stays null until assigned.
        /// </summary>
        public PresentationLink() {
            this.Id = Guid.NewGuid().ToString();
            this.RawArcs = new List<XElement>();
            this.RawLocators = new List<XElement>();
            this.ProcessedLocators = new List<TaxonomyNode>();
        }

        public override int GetHashCode() {
            // Throws while Role is null.
            return this.Role.GetHashCode();
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (!(obj is PresentationLink)) {
                return false;
            }

            return Equals((PresentationLink)obj);
        }

        /// <summary>
        /// Two links are equal when their roles match, whatever their arcs or locators; throws if
        /// other is null.
        /// </summary>
        public bool Equals(PresentationLink other) {
            return this.Role == other.Role;
        }
    }
}
