/*
 * Defines a transactional, restorable store of tag anchors keyed by string id. Beyond its base
 * contracts it exposes anchors added but not yet saved, clears anchors by table or document
 * segment, and answers lookups by id set, table, segment and adaptor type. Adaptor-type queries
 * come in plain and configurable forms.
 */
namespace Data.Interfaces
{
	using System;
	using System.Collections.Generic;
	using Common;

	public interface ITagAnchorsRepository : ITransactionalRepository<ITagAnchor, string>, IRestorableRepository<ITagAnchor, string>
	{
        IReadOnlyCollection<ITagAnchor> AddedButNotSavedItems { get; }

        void ClearTable(string tableId);
		void ClearDocumentSegment(Guid documentSegmentId);

        IReadOnlyCollection<ITagAnchor> GetAnchors(IEnumerable<string> anchorIds);

        IReadOnlyCollection<ITagAnchor> GetAnchorsByTableId(string tableId);
		IReadOnlyCollection<ITagAnchor> GetAnchorsByDocumentSegmentId(Guid documentSegmentId);
		IReadOnlyCollection<string> GetAnchorIdsByDocumentSegmentId(Guid documentSegmentId);

		IReadOnlyCollection<ITagAnchor> GetAnchorsByAdaptorType(string adaptorType);
		/// <summary>
		/// This overload restricts the same adaptor-type query to the given anchor ids.
		/// </summary>
		IReadOnlyCollection<ITagAnchor> GetAnchorsByAdaptorType(string adaptorType, IEnumerable<string> anchorIds);

        IReadOnlyCollection<ITagAnchor> GetConfigurableAnchorsByAdaptorType(string adaptorType);
		IReadOnlyCollection<ITagAnchor> GetConfigurableAnchorsByAdaptorType(string adaptorType, IEnumerable<string> anchorIds);

        IReadOnlyCollection<ITagAnchor> GetNonPrintableAnchors();

        bool DoesTagAnchorHaveUniqueName(string tagAnchorId);

        IReadOnlyCollection<string> GetAllAnchorIds();
	}
}
