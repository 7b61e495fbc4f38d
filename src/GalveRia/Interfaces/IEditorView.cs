using Telerik.Windows.Controls;
using Telerik.Windows.Controls.RichTextBoxUI;

using DevExpress.Xpf.RichEdit;

namespace GalveRia.Interfaces;

/// <summary>
/// Methods to retrieve data from application user interface controls.
/// </summary>
public interface IEditorView
{
    #region Properties
    /// <summary>
    /// Gets the main edit box.
    /// </summary>
    /// <value>The main edit box.</value>
    RadRichTextBox Editor { get; }

    /// <summary>
    /// Exposes a second editor control alongside Editor; callers must pick the one they need.
    /// </summary>
    RichEditControl NewEditor { get; }
    #endregion
}
