namespace DocumentSegments.Models
{
    using EnsureThat;
    using Data.DocumentSegments;
    using System;

    /// <summary>
    /// Represent RA document.
    /// </summary>
    /// <seealso cref="DocumentSegments.Models.IRaDocument" />
    internal sealed class RaDocument : IRaDocument
    {
        /// <summary>
        /// Initializes new instance of <see cref="RaDocument"/>.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="documentType">Type of the document.</param>
        /// <param name="segmentHierarchy">The segment hierarchy.</param>
        /// <exception cref="ArgumentNullException"><paramref name="segmentHierarchy"/> is <c>null</c>.</exception>
        public RaDocument(Guid id, DocumentType documentType, IRaSegmentHierarchy segmentHierarchy)
        {
            // The id and document type are value types and need no null check.
            Ensure.That(segmentHierarchy, nameof(segmentHierarchy)).IsNotNull();

            Id = id;
            DocumentType = documentType;
            SegmentHierarchy = segmentHierarchy;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Name is the only mutable member; the id, type and hierarchy are fixed at construction.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the segment hierarchy.
        /// </summary>
        public IRaSegmentHierarchy SegmentHierarchy { get; }

        /// <summary>
        /// Gets type of the document.
        /// </summary>
        public DocumentType DocumentType { get; }
    }
}
