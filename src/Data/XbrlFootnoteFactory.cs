using System;
using EnsureThat;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using Common;
using Common.Extensions;
using Data.Interfaces;

namespace Data
{
    /// <summary>
    /// Represents an <c>XbrlFootnote</c> factory.
    /// </summary>
    internal sealed class XbrlFootnoteFactory : IXbrlFootnoteFactory
    {
        private readonly Func<string, string, IXbrlFootnote> _footnoteFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlFootnoteFactory" /> class.
        /// </summary>
        /// <param name="footnoteFactory">
        /// The footnote factory.
        /// </param>
        public XbrlFootnoteFactory(Func<string, string, IXbrlFootnote> footnoteFactory)
        {
            Ensure.That(footnoteFactory, "footnoteFactory").IsNotNull();

            this._footnoteFactory = footnoteFactory;
        }

        /// <summary>
        /// Creates the specified tag id.
        /// </summary>
        /// <param name="tagId">
        /// The tag id.
        /// </param>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <param name="segmentId">
        /// The segment id.
        /// </param>
        /// <returns>as <see cref="IXbrlFootnote"/></returns>
        public IXbrlFootnote Create(string tagId, string content, Guid segmentId)
        {
            // A fresh GUID string becomes the footnote id, so each call makes a distinct footnote.
            return this.Create(Guid.NewGuid().ToString(), tagId, content, segmentId);
        }

        /// <summary>
        /// Creates the specified tag id.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="tagId">
        /// The tag id.
        /// </param>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <param name="segmentId">
        /// The segment id.
        /// </param>
        /// <returns>as <see cref="IXbrlFootnote"/></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed by AB / CD")]
        public IXbrlFootnote Create(string id, string tagId, string content, Guid segmentId)
        {
            // Blank content is rejected, so a footnote read from XML with an empty element throws
            // here.
            Ensure.That(content, "content").IsNotNullOrWhiteSpace();

            // The values are set before tracking starts, so these initial values are not recorded
            // as user changes.
            var footnote = this._footnoteFactory(id, tagId);
            footnote.Content = content;
            footnote.SegmentId = segmentId;
            footnote.StartChangeTracking();

            return footnote;
        }

        /// <summary>
        /// Clones the specified footnote.
        /// </summary>
        /// <param name="footnote">
        /// The footnote.
        /// </param>
        /// <returns>as <see cref="IXbrlFootnote"/></returns>
        public IXbrlFootnote Clone(IXbrlFootnote footnote)
        {
            // The clone keeps the original Id and so compares equal when the content and tag
            // match. It goes through Create, so it has to have non-blank content.
            return this.Create(footnote.Id, footnote.TagId, footnote.Content, footnote.SegmentId);
        }

        /// <summary>
        /// Creates an <see cref="IXbrlFootnote"/> instance from xml.
        /// </summary>
        /// <param name="footnoteElement">
        /// The footnote element.
        /// </param>
        /// <returns>as <see cref="IXbrlFootnote"/></returns>
        public IXbrlFootnote FromXElement([SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "footnoteElement represents a type XElement")]XElement footnoteElement)
        {
            // The element's text, which also covers CDATA, is used as the content, mirroring the
            // shape that ToXElement produces.
            return this.Create(
                footnoteElement.ParseStringType("id"),
                footnoteElement.ParseStringType("tagId"),
                footnoteElement.Value,
                footnoteElement.ParseGuidType("segmentId"));
        }
    }
}
