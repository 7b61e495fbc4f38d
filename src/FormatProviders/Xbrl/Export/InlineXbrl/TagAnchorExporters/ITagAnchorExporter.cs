/*
 * Drives writing of tag anchors in phases. StartExportingTags opens tags with a span style
 * container. The StartExportingContinuousTagParts overloads open continuation parts from tag id
 * pairs, from id and flag pairs, or from a flag alone. EndExportingTags ends the phase.
 * WereStartTagsAlreadyExported and GetTagIdsWithContinuousTagIds expose state that earlier calls
 * leave behind.
 */
using System.Collections.Generic;
using Data;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters
{
	internal interface ITagAnchorExporter
	{
		bool WereStartTagsAlreadyExported { get; }

		void StartExportingTags(IEnumerable<IXbrlTag> tags, TagSpanStyleContainer tagSpanStyleContainer, bool areContinuousTags = false);

		void StartExportingContinuousTagParts(IEnumerable<(string TagId, string ContinuousTagId)> tagIdsWithContinuousTagIds, bool areContinuousTags);

		void StartExportingContinuousTagParts(IEnumerable<(string TagId, bool IsContinuousTag)> tagIdsWithIsContinuousTags);

		void StartExportingContinuousTagParts(bool areContinuousTags);

		void EndExportingTags();

		/// <summary>
		/// Returns pairs of the same shape as those the first StartExportingContinuousTagParts
		/// overload accepts.
		/// </summary>
		IReadOnlyCollection<(string TagId, string ContinuousTagId)> GetTagIdsWithContinuousTagIds();
	}
}
