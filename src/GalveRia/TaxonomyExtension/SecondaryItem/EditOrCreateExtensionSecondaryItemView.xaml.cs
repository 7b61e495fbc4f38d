/*
 * Code-behind for the dialog view that creates or edits an extension secondary item; its
 * constructor only loads the XAML content.
 */
using System.Windows.Controls;
using Common.ViewModelInfrastructure;

namespace GalveRia.TaxonomyExtension.SecondaryItem
{
  /// <summary>
  ///   Interaction logic for EditOrCreateExtensionSecondaryItemView.xaml
  /// </summary>
  internal sealed partial class EditOrCreateExtensionSecondaryItemView : UserControl
  {
    #region Constructors and destructors

    public EditOrCreateExtensionSecondaryItemView()
    {
      InitializeComponent();
    }

    #endregion
  }
}
