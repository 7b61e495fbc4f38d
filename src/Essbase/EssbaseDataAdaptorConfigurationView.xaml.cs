namespace Essbase
{
  /// <summary>
  /// Interaction logic for EssbaseDataAdaptorConfigurationView.xaml
  /// </summary>
  public partial class EssbaseDataAdaptorConfigurationView
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EssbaseDataAdaptorConfigurationView"/> class.
    /// </summary>
    public EssbaseDataAdaptorConfigurationView()
    {
      // Loads the XAML layout that declares the connection selector and text box.
      InitializeComponent();
    }
  }
}
