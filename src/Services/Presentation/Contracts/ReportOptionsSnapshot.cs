/*
 * Records a document's comment visibility, page background colour and page background setting at
 * construction, as an immutable value. Two snapshots are equal when those three fields match, so
 * comparing snapshots taken at different times shows whether any of the options changed.
 */
using System;
using System.Drawing;
using Common.DevExpressExtensions;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using DocumentExtensions = Common.DevExpressExtensions.DocumentExtensions;

namespace Services.Presentation.Contracts
{
    public sealed class ReportOptionsSnapshot : IEquatable<ReportOptionsSnapshot>
    {
        public ReportOptionsSnapshot(Document document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // Comment visibility is read from the document server's options, not from the Document
            // itself, so the server is fetched first.
            var documentServer = document.GetDocumentServer();

            CommentsVisibility = documentServer.Options.Comments.Visibility;
            PageBackgroundColor = document.PageBackColor;
            ShouldShowPageBackground = document.ShowPageBackground;
        }

        /// <summary>
        /// Do not include the comment author in this check
        /// since it may not be set at the time this check is made and it's more predictable
        /// when that check is done everywhere else.
        /// </summary>
        public RichEditCommentVisibility CommentsVisibility { get; }

        public Color PageBackgroundColor { get; }

        public bool ShouldShowPageBackground { get; }

        #region IEquatable

        public bool Equals(ReportOptionsSnapshot other)
        {
            // A null argument is never equal. Equals(object) also casts other types to null, so
            // they compare false.
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return
                CommentsVisibility == other.CommentsVisibility &&
                PageBackgroundColor.Equals(other.PageBackgroundColor) &&
                ShouldShowPageBackground == other.ShouldShowPageBackground;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ReportOptionsSnapshot);
        }

        public override int GetHashCode()
        {
            // Combines the three fields by multiplying by 397 and applying XOR. Overflow wraps in
            // the default unchecked context, and snapshots that are equal under Equals get equal
            // hashes.
            var hashCode = (int) CommentsVisibility;
            hashCode = (hashCode * 397) ^ PageBackgroundColor.GetHashCode();
            hashCode = (hashCode * 397) ^ ShouldShowPageBackground.GetHashCode();
            return hashCode;
        }

        #endregion // IEquatable
    }
}
