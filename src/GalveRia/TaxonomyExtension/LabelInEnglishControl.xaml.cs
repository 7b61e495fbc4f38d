/*
 * Code-behind for the English-label user control; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;
using Common.ViewModelInfrastructure;
using Telerik.Windows.Controls;

namespace GalveRia.TaxonomyExtension
{
  /// <summary>
  ///   Interaction logic for LabelInEnglishControl.xaml
  /// </summary>
  internal sealed partial class LabelInEnglishControl : UserControl
  {
    #region Constructors and destructors

    public LabelInEnglishControl()
    {
      InitializeComponent();
    }

    #endregion
  }
}
