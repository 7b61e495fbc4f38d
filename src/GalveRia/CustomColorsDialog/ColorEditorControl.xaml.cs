/*
 * Wraps a color picker in a user control whose dependency properties carry the selected and
 * automatic colors, command, tool tip text and image. The Loaded handler copies those values into
 * the picker, and picker selection changes are copied back into SelectedColor. The More Colors
 * button copies SelectedColor into CurrentlyEditedColor and opens EditColorsWindow modally with
 * this control as its DataContext. The OK and Cancel commands close it through
 * CloseEditColorsDialog, and OK commits the edited color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.ViewModelInfrastructure;

using Telerik.Windows.Controls.RichTextBoxUI;

namespace GalveRia.CustomColorsDialog {

  public partial class ColorEditorControl : UserControl {

    public static readonly DependencyProperty SelectedColorProperty =
      DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorEditorControl));

    public static readonly DependencyProperty CurrentColorProperty =
      DependencyProperty.Register("CurrentColor", typeof(Color), typeof(ColorEditorControl));

    public static readonly DependencyProperty CommandParameterProperty =
      DependencyProperty.Register("CommandParameter", typeof(string), typeof(ColorEditorControl));

    public static readonly DependencyProperty CommandProperty =
      DependencyProperty.Register("Command", typeof(ICommand), typeof(ColorEditorControl));

    /// <summary>
    /// Registered without metadata, so there is no change callback; the CLR setter below is the
    /// only shown place that forwards the value to the picker.
    /// </summary>
    public static readonly DependencyProperty IsEnabledProperty =
      DependencyProperty.Register("IsEnabled", typeof(bool), typeof(ColorEditorControl));

    public static readonly DependencyProperty NoColorTextProperty =
      DependencyProperty.Register("NoColorText", typeof(string), typeof(ColorEditorControl));

    public static readonly DependencyProperty TooltipTitleProperty =
      DependencyProperty.Register("ToolTipTitle", typeof(string), typeof(ColorEditorControl));

    public static readonly DependencyProperty ToolTipDescriptionProperty =
      DependencyProperty.Register("ToolTipDescription", typeof(string), typeof(ColorEditorControl));

    public static readonly DependencyProperty ImageProperty =
      DependencyProperty.Register("Image", typeof(string), typeof(ColorEditorControl));

    /// <summary>
    /// The edit dialog opened by the More Colors handler and closed by CloseEditColorsDialog; it
    /// stays referenced until the next click replaces it.
    /// </summary>
    private EditColorsWindow window;

    /// <summary>
    /// Working copy edited in the dialog; as a plain auto-property it raises no change
    /// notification, and it reaches SelectedColor only when OK is chosen.
    /// </summary>
    public Color CurrentlyEditedColor {
      get;
      set;
    }

    public Color SelectedColor {
      get {
        return (Color)GetValue(SelectedColorProperty);
      }
      set {
        SetValue(SelectedColorProperty, value);
      }
    }

    public Color CurrentColor {
      get {
        return (Color)GetValue(CurrentColorProperty);
      }
      set {
        SetValue(CurrentColorProperty, value);
      }
    }

    public string CommandParameter {
      get {
        return (string)GetValue(CommandParameterProperty);
      }
      set {
        SetValue(CommandParameterProperty, value);
      }
    }

    public ICommand Command {
      get {
        return (ICommand)GetValue(CommandProperty);
      }
      set {
        SetValue(CommandProperty, value);
      }
    }

    public bool IsEnabled {
      get {
        return (bool)GetValue(IsEnabledProperty);
      }

      // Bindings and styles set the dependency property without calling this setter, so only
      // direct assignment to IsEnabled also updates ColorPicker.IsEnabled.
      set {
        this.ColorPicker.IsEnabled = value;
        SetValue(IsEnabledProperty, value);
      }
    }

    public string NoColorText {
      get {
        return (string)GetValue(NoColorTextProperty);
      }

      // As with IsEnabled, only direct assignment through this setter reaches the picker's
      // NoColorText.
      set {
        this.ColorPicker.NoColorText = value;
        SetValue(NoColorTextProperty, value);
      }
    }

    public string ToolTipTitle {
      get {
        return (string)GetValue(TooltipTitleProperty);
      }

      set {
        SetValue(TooltipTitleProperty, value);
      }
    }

    public string ToolTipDescription {
      get {
        return (string)GetValue(ToolTipDescriptionProperty);
      }

      set {
        SetValue(ToolTipDescriptionProperty, value);
      }
    }

    public string Image {
      get {
        return (string)GetValue(ImageProperty);
      }

      set {
        SetValue(ImageProperty, value);
      }
    }

    public ICommand OkCommand {
      get;
      set;
    }

    public ICommand CancelCommand {
      get;
      set;
    }

    public ColorEditorControl() {
      InitializeComponent();
      // Created once per control; EditColorsWindow gets this control as DataContext, so it can
      // reach these commands and CurrentlyEditedColor.
      this.OkCommand = new DelegateCommand(ExecuteOkCommand);
      this.CancelCommand = new DelegateCommand(ExecuteCancelCommand);
    }

    private void ExecuteOkCommand(object sender) {
      this.CloseEditColorsDialog(true);
    }

    private void ExecuteCancelCommand(object sender) {
      this.CloseEditColorsDialog(false);
    }

    private void MoreColorsButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      this.CurrentlyEditedColor = this.SelectedColor;
      this.window = new EditColorsWindow();
      this.window.DataContext = this;
      // ShowDialog blocks here until the window is closed, for example by CloseEditColorsDialog.
      this.window.ShowDialog();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e) {
      // Runs on each Loaded event, so values changed afterwards are not copied into the picker
      // until the next Loaded.
      this.ColorPicker.AutomaticColor = this.CurrentColor;
      this.ColorPicker.SelectedColor = this.SelectedColor;

      // An unset Image (the options view sets none) leaves the picker without one: the converter
      // refuses null.
      if (this.Image != null) {
        var imageConverter = new System.Windows.Media.ImageSourceConverter();
        // Parses the string into an ImageSource the same way XAML parses an image path.
        this.ColorPicker.Image = (System.Windows.Media.ImageSource)imageConverter.ConvertFromInvariantString(this.Image);
      }

    
      // Command and screen tip text are set as attached properties on the picker.
      this.ColorPicker.SetValue(RadRichTextBoxRibbonUI.RichTextCommandProperty, this.Command);
      this.ColorPicker.SetValue(Telerik.Windows.Controls.ScreenTip.TitleProperty, this.ToolTipTitle);
      this.ColorPicker.SetValue(Telerik.Windows.Controls.ScreenTip.DescriptionProperty, this.ToolTipDescription);

    }

    private void ColorPicker_SelectedColorChanged(object sender, System.EventArgs e) {
      // Keeps SelectedColor following the picker, so choices made there flow out through the
      // dependency property.
      this.SelectedColor = this.ColorPicker.SelectedColor;
    }

    private void CloseEditColorsDialog(bool acceptNewColor) {
      if (acceptNewColor == false) {
        this.CurrentColor = this.CurrentColor;
        this.SelectedColor = this.SelectedColor;
      } else {
        // On OK both the picker and SelectedColor take the edited color; on cancel both keep their
        // values.
        this.ColorPicker.SelectedColor = this.CurrentlyEditedColor;
        this.SelectedColor = this.CurrentlyEditedColor;
      }

      // Closing ends the ShowDialog call in the More Colors handler.
      this.window.Close();

    }


  }

}
