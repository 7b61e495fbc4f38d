/*
 * Hosts a window whose view model is resolved from a Unity container and kept in a dependency
 * property, so the XAML content can bind to it by name. When the view model raises RequestClose,
 * the window copies the event's value into DialogResult and closes itself.
 */
using Unity;
using System.Windows;

namespace GalveRia.CreateSubtotalsDialog
{
    /// <summary>
    /// Interaction logic for CreateSubtotalsDialog.xaml
    /// </summary>
    public partial class CreateSubtotalsDialog : Window
    {
        #region Dependency Properties

        /// <summary>
        /// The registered name is CreateSubtotalsViewModel rather than the field's name, and it
        /// matches the CLR property below that wraps GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty CreateSubtotalsDialogProperty =
            DependencyProperty.Register("CreateSubtotalsViewModel", typeof(CreateSubtotalsViewModel), typeof(CreateSubtotalsDialog));

        #endregion

        #region Private Class Members

        private IUnityContainer _container;
        #endregion

        #region Public Class Members

        /// <summary>
        /// Public, as the window's content binds to it by name.
        /// </summary>
        public CreateSubtotalsViewModel CreateSubtotalsViewModel
        {
            get
            {
                return (CreateSubtotalsViewModel)GetValue(CreateSubtotalsDialogProperty);
            }
            set
            {
                SetValue(CreateSubtotalsDialogProperty, value);
            }
        }

        #endregion

        #region Constructor

        public CreateSubtotalsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so InitializeComponent has built the
        /// visual tree before the view model is assigned and its close request is subscribed.
        /// </summary>
        public CreateSubtotalsDialog(IUnityContainer container) : this()
        {
            _container = container;
            this.CreateSubtotalsViewModel = _container.Resolve<CreateSubtotalsViewModel>();
            this.CreateSubtotalsViewModel.RequestClose += CreateSubtotalsViewModel_RequestClose;
        }
        #endregion

        #region Private Methods
        private void CreateSubtotalsViewModel_RequestClose(object sender, Data.RequestCloseEventArgs e)
        {
            // WPF allows DialogResult to be set only on a window opened with ShowDialog, and the
            // value becomes the return value of that call.
            this.DialogResult = e.Value;
            this.Close();
        }
        #endregion
    }
}
