/*
 * Dialog window that holds a NominateConnectionViewModel in a dependency property. It closes when
 * that view model raises RequestClose, using the event's Value as the DialogResult. The handler is
 * attached through WeakEventManager, so the view model's event does not hold a strong reference to
 * the window.
 */
using System.Windows;

using EnsureThat;

using Kent.Boogaart.HelperTrinity.Extensions;

using Data;

namespace GalveRia.NominateConnectionDialog
{
  /// <summary>
  /// Interaction logic for NominateConnectionDialog.xaml
  /// </summary>
  public partial class NominateConnectionDialog
  {
    #region Public Dependency Properties

    public static readonly DependencyProperty NominateConnectionViewModelProperty =
      DependencyProperty.Register("NominateConnectionViewModel", typeof(NominateConnectionViewModel),
        typeof(NominateConnectionDialog));

    #endregion

    #region Public Properties

    public NominateConnectionViewModel NominateConnectionViewModel
    {
      get => (NominateConnectionViewModel) GetValue(NominateConnectionViewModelProperty);
      set => SetValue(NominateConnectionViewModelProperty, value);
    }

    #endregion

    #region Constructors and Destructors

    public NominateConnectionDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Only this constructor attaches the close handler. The parameterless constructor leaves the
    /// dialog with no view model and no reaction to RequestClose.
    /// </summary>
    public NominateConnectionDialog(NominateConnectionViewModel nominateConnectionViewModel) : this()
    {
      Ensure.That(nominateConnectionViewModel, "nominateConnectionViewModel").IsNotNull();
      NominateConnectionViewModel = nominateConnectionViewModel;

      AttachHandlers();
    }

    #endregion

    #region Private Methods

    private void AttachHandlers()
    {
      WeakEventManager<NominateConnectionViewModel, RequestCloseEventArgs>.AddHandler(NominateConnectionViewModel,
        "RequestClose", NominateConnectionViewModel_RequestClose);
    }

    #endregion

    #region Event Handling

    internal void NominateConnectionViewModel_RequestClose(object sender, RequestCloseEventArgs e)
    {
      // Value is true when OK was chosen in the view model and false when Cancel was, so the
      // caller of ShowDialog receives the matching result.
      DialogResult = e.Value;
      Close();
    }

    #endregion
  }
}
