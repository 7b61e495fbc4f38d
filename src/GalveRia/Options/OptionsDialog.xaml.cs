/*
 * Hosts the options view model in a window. The container-based constructor resolves the view
 * model and stores it in a dependency property for XAML binding. The dialog then closes with the
 * result that the view model's RequestClose event supplies.
 */
using System.Windows;
using Data;
using Unity;

namespace GalveRia.Options
{
    /// <summary>
    /// Interaction logic for OptionsDialog.xaml
    /// </summary>
    internal partial class OptionsDialog
    {
        public static readonly DependencyProperty OptionsViewModelProperty =
            DependencyProperty.Register(nameof(OptionsViewModel), typeof (OptionsViewModel), typeof(OptionsDialog));

        public OptionsDialog()
        {
            InitializeComponent();
        }

        public OptionsDialog(IUnityContainer container)
            : this()
        {
            OptionsViewModel = container.Resolve<OptionsViewModel>();

            // A weak subscription, so this handler does not make the view model keep the dialog
            // alive.
            WeakEventManager<OptionsViewModel, RequestCloseEventArgs>.AddHandler(
                OptionsViewModel, nameof(OptionsViewModel.RequestClose), OptionsViewModel_RequestClose);
        }

        public OptionsViewModel OptionsViewModel
        {
            get { return (OptionsViewModel)GetValue(OptionsViewModelProperty); }
            set { SetValue(OptionsViewModelProperty, value); }
        }

        private void OptionsViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // Setting DialogResult gives the caller of ShowDialog the value carried by the event.
            DialogResult = e.Value;
            Close();
        }
    }
}
