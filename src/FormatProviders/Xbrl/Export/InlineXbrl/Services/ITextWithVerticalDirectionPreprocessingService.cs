/*
 * Contract for a preprocessing pass over a rich-edit Document, which receives the model unit
 * converter along with it.
 */
using DevExpress.Office;
using DevExpress.XtraRichEdit.API.Native;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
	internal interface ITextWithVerticalDirectionPreprocessingService
	{
		void Preprocess(
			Document document,
			DocumentModelUnitConverter unitConverter);
	}
}
