/*
 * Writes a laid-out drawing object box positioned relative to its parent rectangle, or writes raw
 * image bytes as base64 with the given size, extension and alignment.
 */
using System.Drawing;
using DevExpress.XtraRichEdit.Layout;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
	internal interface IDrawingObjectExporter
	{
		void ExportDrawingObject(DrawingObjectBox drawingObjectBox, Rectangle parentRect);

		void ExportImageToBase64(float width, float height, string extension, byte[] bytes, string align);
	}
}
