/*
 * Gives callers the Telerik rich text editor that holds a preview review report.
 */
using Telerik.Windows.Controls;

namespace GalveRia.Interfaces
{
    public interface IPreviewReviewReport
    {
        RadRichTextBox Editor { get; }
    }
}
