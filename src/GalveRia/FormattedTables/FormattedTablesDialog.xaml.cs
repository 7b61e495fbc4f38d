/*
 * Code-behind for a WPF window that displays a FormattedTablesViewModel and closes when that view
 * model raises RequestClose. The parameterless constructor only loads the XAML. The overload that
 * takes a view model also stores it and subscribes to RequestClose.
 */
using System.Windows;
using EnsureThat;

namespace GalveRia.FormattedTables
{
    /// <summary>
    /// Interaction logic for FormattedTablesDialog.xaml
    /// </summary>
    public partial class FormattedTablesDialog : Window
    {
        /// <summary>
        /// Dependency property behind FormattedTablesViewModel, so XAML bindings can reach the view
        /// model through the window.
        /// </summary>
        public static readonly DependencyProperty FormattedTablesViewModelProperty = DependencyProperty.Register(nameof(FormattedTablesViewModel), typeof(FormattedTablesViewModel), typeof(FormattedTablesDialog));

        public FormattedTablesDialog()
        {
            InitializeComponent();
        }

        public FormattedTablesDialog(FormattedTablesViewModel formattedTablesViewModel)
            : this()
        {
            Ensure.That(formattedTablesViewModel, nameof(formattedTablesViewModel)).IsNotNull();
            FormattedTablesViewModel = formattedTablesViewModel;

            // The subscription is made only here, so a window built with the parameterless
            // constructor never closes on RequestClose.
            AttachHandlers();
        }

        public FormattedTablesViewModel FormattedTablesViewModel
        {
            get => (FormattedTablesViewModel)GetValue(FormattedTablesViewModelProperty);
            set => SetValue(FormattedTablesViewModelProperty, value);
        }

        private void AttachHandlers()
        {
            // A weak subscription, so the view model's event does not keep the closed window
            // alive. Assigning a different view model later leaves this handler on the first one.
            WeakEventManager<FormattedTablesViewModel, System.EventArgs>.AddHandler(FormattedTablesViewModel, nameof(FormattedTablesViewModel.RequestClose), FormattedTablesViewModel_RequestClose);
        }

        internal void FormattedTablesViewModel_RequestClose(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
