using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	/// <summary>
	/// Methods are responsible for resolving if tags have continuations in text
	/// </summary>
	internal interface ILegacyContinuousTagResolver
	{
		/// <summary>
		/// Check the property 'HasContinuationParts' of the tag group or
		/// Detect the exact position of tag continuation in text
		/// </summary>
		/// <param name="paragraph">Current paragraph being processed (where tags should be checked for continuations)</param>
		/// <param name="tagBookmark">Tag to be checked, it does not matter (start or end)</param>
		/// <param name="text">Text to be checked for tag continuation</param>
		/// <param name="pageBreakIndex">Current page break index value</param>
		/// <returns>Returns 'true' is tags have continuations, 'false' otherwise</returns>
		bool DoTagsHaveContinuations(Paragraph paragraph, Bookmark tagBookmark, string text, int pageBreakIndex);

		/// <summary>
		/// Check the property 'HasContinuationParts' of the tag group or
		/// Detect the exact position of tag continuation in text
		/// </summary>
		/// <param name="paragraph">Current paragraph being processed</param>
		/// <param name="tagBookmark">Tag to be checked, it does not matter (start or end)</param>
		/// <param name="startRunIndex">Index of the run to start processing tags' text</param>
		/// <param name="endRunIndex">Index of the run to end processing tags' text</param>
		/// <returns>Returns 'true' is tags have continuations, 'false' otherwise</returns>
		bool DoTagsHaveContinuations(Paragraph paragraph, Bookmark tagBookmark, RunIndex startRunIndex, RunIndex endRunIndex);
	}
}
