/*
 * Modal window that ColorEditorControl opens; its constructor only loads its XAML.
 */
using System.Windows;

namespace GalveRia.CustomColorsDialog {
  public partial class EditColorsWindow : Window {

    public EditColorsWindow() {
      InitializeComponent();
    }

  }
}
