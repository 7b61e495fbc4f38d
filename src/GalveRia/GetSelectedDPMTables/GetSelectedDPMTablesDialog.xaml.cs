/*
 * Hosts the table-selection view model in a WPF window and closes the window when the view model
 * asks it to. The view model is held in a dependency property, and the window subscribes to its
 * RequestClose event; the event's Value becomes the DialogResult.
 */
using Data;
using EnsureThat;
using GalveRia.GetSelectedDPMTables;
using System.Windows;

namespace GalveRia.GetSelectedDPMTables
{
    internal partial class GetSelectedDPMTablesDialog : Window
    {
        /// <summary>
        /// A dependency property, so the view model can take part in WPF binding on this window.
        /// </summary>
        public static readonly DependencyProperty GetSelectedDPMTablesViewModelProperty =
            DependencyProperty.Register("GetSelectedDPMTablesViewModel", typeof(GetSelectedDPMTablesViewModel), typeof(GetSelectedDPMTablesDialog));

        
        public GetSelectedDPMTablesDialog()
        {
            InitializeComponent();
        }

        public GetSelectedDPMTablesDialog(GetSelectedDPMTablesViewModel getSelectedDPMTablesViewModel)
            : this()
        {
            // A view model is required, and handlers are attached only after it is stored, because
            // AttachHandlers reads it back through the property.
            Ensure.That(getSelectedDPMTablesViewModel, nameof(getSelectedDPMTablesViewModel)).IsNotNull();
            this.GetSelectedDPMTablesViewModel = getSelectedDPMTablesViewModel;
            AttachHandlers();
        }

        public GetSelectedDPMTablesViewModel GetSelectedDPMTablesViewModel
        {
            get { return (GetSelectedDPMTablesViewModel)GetValue(GetSelectedDPMTablesViewModelProperty); }
            set { SetValue(GetSelectedDPMTablesViewModelProperty, value); }
        }

        private void AttachHandlers()
        {
            // A weak subscription, so the view model's event does not keep this window alive.
            WeakEventManager<GetSelectedDPMTablesViewModel, RequestCloseEventArgs>.AddHandler(
                GetSelectedDPMTablesViewModel,
                nameof(GetSelectedDPMTablesViewModel.RequestClose),
                GetSelectedDPMTablesViewModel_RequestClose);
        }

        internal void GetSelectedDPMTablesViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // True for OK and false for Cancel, which is what ShowDialog returns to the caller.
            DialogResult = e.Value;
            Close();
        }
    }
}
