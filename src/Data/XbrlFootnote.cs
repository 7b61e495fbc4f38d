using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using Common;
using Common.ViewModelInfrastructure;
using EnsureThat;

namespace Data
{
    /// <summary>
    /// Represents an xbrl <c>footnote</c> model.
    /// </summary>
    /// <seealso cref="Common.ViewModelInfrastructure.ColdChangeTrackingViewModel"/>
    /// <seealso cref="Interfaces.IXbrlFootnote"/>
    /// <seealso cref="Common.IIdentity{T}"/>
    /// <seealso cref="IEquatable{T}"/>
    public sealed class XbrlFootnote : ColdChangeTrackingViewModel, IEquatable<XbrlFootnote>, Interfaces.IXbrlFootnote
    {
        private string _content;

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlFootnote" /> class.
        /// </summary>
        /// <param name="propertyChangeTracker">
        /// The property change tracker.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="tagId">
        /// The tag id.
        /// </param>
        public XbrlFootnote(IPropertyChangeTracker<XbrlFootnote> propertyChangeTracker, string id, string tagId)
            : base(propertyChangeTracker)
        {
            // Both ids must be non-blank; Content is not checked here and may stay null until it
            // is set.
            Ensure.That(id, "id").IsNotNullOrWhiteSpace();
            Ensure.That(tagId, "tagId").IsNotNullOrWhiteSpace();

            this.Id = id;
            this.TagId = tagId;
        }
        #region Properties

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public string Id { get; }

        /// <summary>
        /// Gets the tag id.
        /// </summary>
        /// <value>
        /// The tag id.
        /// </value>
        public string TagId { get; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public string Content
        {
            get
            {
                return this._content;
            }

            set
            {
                SetValue(ref this._content, value, () => this.Content);
            }
        }

        /// <summary>
        /// Gets or sets the segment id.
        /// </summary>
        /// <value>
        /// The segment id.
        /// </value>
        public Guid SegmentId { get; set; }

        /// <summary>
        /// Returns a footnote <see cref="XElement"/>.
        /// </summary>
        /// <returns>a footnote <see cref="XElement"/></returns>
        public XElement ToXElement()
        {
            // Content goes into a CDATA section so markup characters in the text are kept
            // literally. The segment id is written in the default Guid format, which the factory
            // parses back.
            return new XElement("Footnote",
                new XCData(this.Content ?? string.Empty),
                new XAttribute("id", this.Id),
                new XAttribute("tagId", this.TagId),
                new XAttribute("segmentId", this.SegmentId));
        }

        #endregion

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object other)
        {
            return Equals(other as XbrlFootnote);
        }

        /// <summary>
        /// Determines whether the specified <see cref="XbrlFootnote"/> is equal to this instance.
        /// </summary>
        /// <param name="footnote">The <see cref="XbrlFootnote"/> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="XbrlFootnote"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(XbrlFootnote footnote)
        {
            // Equality uses Id, Content and TagId, but the hash uses only Id. That stays
            // consistent because equal footnotes always share an Id. SegmentId is ignored.
            return ReferenceEquals(this, footnote) ||
                footnote != null && footnote.Id == Id && footnote.Content == Content && footnote.TagId == TagId;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Content can change through its setter, so hashing on it would move footnotes within
            // hash sets; Id is read-only.
            return Id.GetHashCode();
        }
    }
}
