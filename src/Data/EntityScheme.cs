/*
 * Supplies entity identifier schemes. Two static properties build a new scheme from resource text
 * on each read, and only one of them carries a validation pattern and error message. Clone copies
 * all four text fields. Equals(object) is not overridden, so calls typed as object compare by
 * reference, while typed calls and EqualityComparer<EntityScheme>.Default compare descriptions.
 */
using System;
using Data.Properties;

namespace Data
{
    /// <summary>
    /// Describes an entity identifier scheme. Equality uses only the description, and GetHashCode
    /// is not overridden.
    /// </summary>
    public class EntityScheme : IEquatable<EntityScheme>, ICloneable
    {
        public string SchemeDescription { get; set; }

        public string SchemeUri { get; set; }

        public string Pattern { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Each access returns a new instance with an empty URI and no pattern.
        /// </summary>
        public static EntityScheme Other
        {
            get
            {
                return new EntityScheme
                           {
                               SchemeDescription = Resources.EntitySchemeOtherDescription,
                               SchemeUri = string.Empty
                           };
            }
        }

        /// <summary>
        /// Like Other, each read builds a new instance. The pattern is anchored at both ends and
        /// needs exactly 20 ASCII letters or digits: a 20-character alphanumeric code matches,
        /// while 19 characters or any hyphen fails.
        /// </summary>
        public static EntityScheme Eea
        {
            get
            {
                return new EntityScheme
                           {
                               SchemeDescription = Resources.EntitySchemeEeaDescription,
                               SchemeUri = "http://standards.iso.org/iso/17442",
                               Pattern = @"^([a-zA-Z0-9]{20})$",
                               ErrorMessage = Resources.EntitySchemeEeaErrorMessage
                           };
            }
        }

        public override string ToString()
        {
            return SchemeDescription;
        }

        /// <summary>
        /// Two schemes with null descriptions are equal, and a copy of Other with a changed URI
        /// still equals Other.
        /// </summary>
        public bool Equals(EntityScheme other)
        {
            return other != null && this.SchemeDescription == other.SchemeDescription;
        }

        /// <summary>
        /// The fields are immutable strings, so the copy shares nothing that can change.
        /// </summary>
        public object Clone()
        {
            return new EntityScheme
            {
                SchemeDescription = this.SchemeDescription,
                SchemeUri = this.SchemeUri,
                Pattern = this.Pattern,
                ErrorMessage = this.ErrorMessage
            };
        }
    }
}
