using DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using SuccincT.Options;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	/// <summary>
	/// Tag annotation export for the row-based exporter; the overloads with and without a row
	/// wrapper must give the same span output.
	/// </summary>
	internal interface ITagAnnotationExporter
	{
		/// <summary>
		/// Export span tag named 'ix:nonNumeric' or 'ix:nonFraction', depending on the
		/// type of tag, that was found by the bookmark name
		/// (including the scenario of several boundary tags per paragraph, when exporting
		/// opening tags one by one, and then closing tags one by one, not alternating
		/// (one opening, one closing, ...) -- IMPORTANT feature to support)
		/// (including continuous tags: when opening tag is exported first, but nothing is
		/// written until the end of continuous tags is found, then closing tags are exported)
		/// (including the case of the last closing tag for the paragraph which has no closing tags
		/// of a nested paragraph bookmark starting after it)
		/// </summary>
		/// <param name="tagBookmark">Bookmark to decide what should be exported (by bookmark name) and where to take attributes from (by bookmark category)</param>
		/// <param name="areContinuousTags">Flag if exported tags are continuous</param>
		/// <returns>Returns true if bookmark is a start of annotation, false if it is an end of annotation</returns>
		bool TryExportTagAnnotationRangeStart(
			Bookmark tagBookmark,
			bool areContinuousTags = false);

		/// <summary>
		/// Export span tag named 'ix:nonNumeric' or 'ix:nonFraction', depending on the
		/// type of tag, that was found by the bookmark name
		/// (including the scenario of several boundary tags per paragraph, when exporting
		/// opening tags one by one, and then closing tags one by one, not alternating
		/// (one opening, one closing, ...) -- IMPORTANT feature to support)
		/// (including continuous tags: when opening tag is exported first, but nothing is
		/// written until the end of continuous tags is found, then closing tags are exported)
		/// (including the case of the last closing tag for the paragraph which has no closing tags
		/// of a nested paragraph bookmark starting after it)
		/// </summary>
		/// <param name="tagBookmark">Bookmark to decide what should be exported (by bookmark name) and where to take attributes from (by bookmark category)</param>
		/// <param name="rowWrapper">Enclosing RowWrapper</param>
		/// <param name="areContinuousTags">Flag if exported tags are continuous</param>
		/// <returns>Returns true if bookmark is a start of annotation, false if it is an end of annotation</returns>
		bool TryExportTagAnnotationRangeStart(
			Bookmark tagBookmark,
			Option<RowWrapper> rowWrapper,
			bool areContinuousTags = false);

		/// <summary>
		/// Closes the span opened for the tag bookmark; starts and ends must pair up so the written
		/// tags nest correctly.
		/// </summary>
		void ExportTagAnnotationRangeEnd(Bookmark tagBookmark);

		/// <summary>
		/// Tells whether the opening tags for this bookmark were already written.
		/// </summary>
		bool WereStartTagsAlreadyExported(Bookmark tagBookmark);

		/// <summary>
		/// The method handles the start of the continuous tag
		/// </summary>
		/// <param name="tagBookmark">Bookmark to export</param>
		/// <param name="areContinuousTags">Flag if current tag is continuous</param>
		void ExportContinuousTagStart(Bookmark tagBookmark, bool areContinuousTags = true);

		/// <summary>
		/// The method handles the end of the continuous tag
		/// </summary>
		/// <param name="tagBookmark">Bookmark to export</param>
		void ExportContinuousTagEnd(Bookmark tagBookmark);
	}
}
