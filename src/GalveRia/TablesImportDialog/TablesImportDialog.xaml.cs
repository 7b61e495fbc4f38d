/*
 * Hosts the tables import view model in a WPF window. When the view model raises RequestClose, the
 * window copies the event's value into DialogResult and closes.
 */
using System.Windows;
using EnsureThat;

namespace GalveRia.TablesImportDialog
{
    public partial class TablesImportDialog
    {
        public static readonly DependencyProperty TablesImportViewModelProperty = DependencyProperty.Register("TablesImportViewModel", typeof(TablesImportViewModel), typeof(TablesImportDialog));
        public TablesImportViewModel TablesImportViewModel
        {
            get => (TablesImportViewModel)this.GetValue(TablesImportViewModelProperty);
            set => this.SetValue(TablesImportViewModelProperty, value);
        }

        /// <summary>
        /// Used alone, this constructor leaves TablesImportViewModel unset and attaches no close
        /// handler.
        /// </summary>
        public TablesImportDialog()
        {
            InitializeComponent();
        }

        public TablesImportDialog(TablesImportViewModel tablesImportViewModel) :
            this()
        {
            Ensure.That(tablesImportViewModel, nameof(tablesImportViewModel)).IsNotNull();

            TablesImportViewModel = tablesImportViewModel;

            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // Subscribes through WeakEventManager by event name, so the view model's event does
            // not keep the dialog alive. The name string must match the event declared on the view
            // model.
            WeakEventManager<TablesImportViewModel, Data.RequestCloseEventArgs>.AddHandler(TablesImportViewModel, "RequestClose", TablesImportViewModel_RequestClose);
        }

        internal void TablesImportViewModel_RequestClose(object sender, Data.RequestCloseEventArgs e)
        {
            // The event's value becomes DialogResult, which is handed back to the code that showed
            // the dialog.
            DialogResult = e.Value;

            Close();
        }
    }
}
