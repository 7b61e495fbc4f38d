/*
 * Exposes the Telerik RadRichTextBox editor belonging to a print preview.
 */
#region Usings

using Telerik.Windows.Controls;

#endregion

namespace Services.Export.PrintPreview
{
	public interface IPrintPreview
	{
		RadRichTextBox Editor { get; }
	}
}
