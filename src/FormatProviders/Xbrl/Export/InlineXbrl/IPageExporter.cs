/*
 * Contract for writing one page from its PageWrapper and piece table; isPageBody marks body
 * content, and cssClass is a SuccincT Option that may hold a class name or none.
 */
using DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using SuccincT.Options;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	internal interface IPageExporter
	{
		void Export(PageWrapper pageWrapper, PieceTable pieceTable, bool isPageBody, Option<string> cssClass);
	}
}
