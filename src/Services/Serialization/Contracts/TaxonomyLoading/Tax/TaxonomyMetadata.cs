/*
 * Holds a taxonomy's identity, version and parsing version as XML-serializable data, with the
 * version stored as dotted text.
 */
using System;
using System.Xml.Serialization;

namespace Services.Serialization.Contracts.TaxonomyLoading.Tax
{
    [XmlRoot("Taxonomy")]
    public sealed class TaxonomyMetadata
    {
        [XmlElement(nameof(Id))]
        public string Id { get; set; }

        [XmlIgnore]
        public Version TaxonomyVersion { get; set; }

        /// <summary>
        /// XmlSerializer reads and writes this string, which is parsed with the Version class in
        /// this namespace. TaxonomyVersion must be set before serializing, or the getter throws.
        /// </summary>
        [XmlElement(nameof(TaxonomyVersion))]
        public string TaxonomyVersionString
        {
            get { return TaxonomyVersion.ToString(); }
            set { TaxonomyVersion = Version.Parse(value); }
        }

        [XmlElement(nameof(ParsingVersion))]
        public int ParsingVersion { get; set; }

        [XmlIgnore]
        public string Path { get; set; }
    }
}
