/*
 * Legacy variant that writes drawing objects from a model DrawingObjectRun rather than a layout
 * box; the base64 image method has the same shape.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
	internal interface ILegacyDrawingObjectExporter
	{
		void ExportDrawingObject(DrawingObjectRun drawingObjectRun);

		void ExportImageToBase64(float width, float height, string extension, byte[] bytes, string align);
	}
}
