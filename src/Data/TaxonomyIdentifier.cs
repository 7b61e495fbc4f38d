/*
 * Identifies a taxonomy by unique id and language code, with an optional schema reference and
 * custom name. Equality and hashing use only the id and the language code.
 */
using System;
using JetBrains.Annotations;
namespace Data
{
    public class TaxonomyIdentifier : Data.Interfaces.ITaxonomyIdentifier, ICloneable, IEquatable<TaxonomyIdentifier>
    {
        public TaxonomyIdentifier()
        {
            LanguageCode = "en"; // default value
        }

        /// <summary>
        /// The NotNull annotations only inform analysis tools; nothing here rejects null at run
        /// time.
        /// </summary>
        public TaxonomyIdentifier([NotNull] string uniqueId, [NotNull] string languageCode)
        {
            UniqueId = uniqueId;
            LanguageCode = languageCode;
        }

        #region Implementation of ITaxonomyIdentifier

        public string UniqueId { get; set; }

        public string LanguageCode { get; set; }
        public string SchemaReference { get; set; }
        public string CustomXbrlName { get; set; }

        #endregion

        public object Clone()
        {
            return new TaxonomyIdentifier
            {
                LanguageCode = LanguageCode, UniqueId = UniqueId, SchemaReference = SchemaReference, CustomXbrlName = CustomXbrlName
            };
        }

        public bool Equals(TaxonomyIdentifier other)
        {
            // SchemaReference and CustomXbrlName are ignored, so identifiers that differ only in
            // those fields compare equal.
            return other != null && LanguageCode == other.LanguageCode && UniqueId == other.UniqueId;
        }

        public override bool Equals(object other)
        {
            return Equals(other as TaxonomyIdentifier);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null string counts as 0. Inside the unchecked block, multiplying by 397 wraps
                // on overflow instead of throwing.
                return ((UniqueId != null ? UniqueId.GetHashCode() : 0) 
                    * 397) ^ (LanguageCode != null ? LanguageCode.GetHashCode() : 0);
            }
        }
    }
}
