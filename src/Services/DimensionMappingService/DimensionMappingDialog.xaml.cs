/*
 * A modal WPF window that exposes its view model and title as dependency properties for the XAML
 * to bind to. The constructor that takes a view model stores it and subscribes weakly to its
 * RequestClose event. When the view model raises that event, the event's Value becomes the dialog
 * result and the window closes.
 */
using System.Windows;
using EnsureThat;
using Data;

namespace Services.DimensionMappingService
{
    using System.Windows.Controls;

    public partial class DimensionMappingDialog : Window
    {
        public static readonly DependencyProperty DimensionMappingViewModelProperty =
            DependencyProperty.Register("DimensionMappingViewModel",
                typeof(DimensionMappingViewModel),
                typeof(DimensionMappingDialog));

        public DimensionMappingViewModel DimensionMappingViewModel
        {
            get { return (DimensionMappingViewModel)GetValue(DimensionMappingViewModelProperty); }
            set { SetValue(DimensionMappingViewModelProperty, value); }
        }

        public static readonly DependencyProperty WindowTitleProperty =
            DependencyProperty.Register("WindowTitle",
                typeof(string),
                typeof(DimensionMappingDialog));

        public string WindowTitle
        {
            get { return (string)GetValue(WindowTitleProperty); }
            set { SetValue(WindowTitleProperty, value); }
        }

        /// <summary>
        /// This constructor only loads the XAML. RequestClose is wired up solely by the constructor
        /// that takes a view model.
        /// </summary>
        public DimensionMappingDialog()
        {
            InitializeComponent();
        }

        public DimensionMappingDialog(DimensionMappingViewModel dimensionMappingViewModel) : this()
        {
            Ensure.That(dimensionMappingViewModel).IsNotNull();

            DimensionMappingViewModel = dimensionMappingViewModel;
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // The weak subscription means the view model's event does not hold a strong reference
            // to the window. The event is found by its name, "RequestClose".
            WeakEventManager<DimensionMappingViewModel, RequestCloseEventArgs>.AddHandler(DimensionMappingViewModel, "RequestClose", DimensionMappingViewModel_RequestClose);
        }

        internal void DimensionMappingViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // In WPF, DialogResult becomes the value returned by ShowDialog. Setting it throws if
            // the window was not opened with ShowDialog.
            DialogResult = e.Value;
            Close();
        }
    }
}
