/*
 * Sets the data object of a tag anchor from an XBRL tag within a document.
 */
#region Usings

using Data;

#endregion

namespace Services.Export
{
	internal interface ITagDataObjectUpdateService
	{
		void SetTagDataObject(ITagAnchor tagAnchor, IXbrlTag tag, IRatDocument document);
	}
}
