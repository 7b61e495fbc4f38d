/*
 * Shows a modal find-and-replace window that creates its own view model, exposes it as a
 * dependency property and puts keyboard focus in the search box on load. The view model's close
 * request becomes the window's DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.ViewModelInfrastructure;

namespace Common.FindAndReplaceDialog
{
    public partial class FindAndReplaceDialog : Window
    {
        public static readonly DependencyProperty FindAndReplaceViewModelProperty = DependencyProperty.Register(
            "FindAndReplaceViewModel", typeof(FindAndReplaceViewModel), typeof(FindAndReplaceDialog));

        public FindAndReplaceDialog()
        {
            // Set before InitializeComponent, so the markup loads with the view model already
            // present. Only this instance gets RequestClose hooked.
            FindAndReplaceViewModel            =  new FindAndReplaceViewModel();
            FindAndReplaceViewModel.RequestClose += FindAndReplaceViewModel_RequestClose;
            InitializeComponent();
        }

        public FindAndReplaceViewModel FindAndReplaceViewModel
        {
            get
            {
                return (FindAndReplaceViewModel)GetValue(FindAndReplaceViewModelProperty);
            }
            set
            {
                SetValue(FindAndReplaceViewModelProperty, value);
            }
        }

        void FindAndReplaceViewModel_RequestClose(object sender, FindAndReplaceEventArgs e)
        {
            // IsReplace is true when it comes from the replace command. WPF accepts a DialogResult
            // only on a window shown with ShowDialog.
            DialogResult = e.IsReplace;
            Close();
        }

        void RadWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(TextToFindTextBox);
        }
    }
}
