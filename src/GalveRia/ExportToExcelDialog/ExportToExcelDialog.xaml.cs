/*
 * Hosts the export view model in a window and closes the window when the view model raises
 * RequestClose. Only the constructor that takes a view model subscribes to that event; the
 * parameterless one just loads the XAML, so a dialog built that way and given a view model later
 * will not close on request. The subscription goes through WeakEventManager, so the view model's
 * event does not keep the dialog alive.
 */
using System;
using System.Windows;
using EnsureThat;

namespace GalveRia.ExportToExcelDialog
{
    internal partial class ExportToExcelDialog
    {
        public static readonly DependencyProperty ExportToExcelViewModelProperty = DependencyProperty.Register(
            nameof(ExportToExcelViewModel),
            typeof(ExportToExcelViewModel),
            typeof(ExportToExcelDialog)
        );

        public ExportToExcelDialog()
        {
            InitializeComponent();
        }

        public ExportToExcelDialog(ExportToExcelViewModel exportToExcelViewModel)
            : this()
        {
            Ensure.That(exportToExcelViewModel, nameof(exportToExcelViewModel)).IsNotNull();

            ExportToExcelViewModel = exportToExcelViewModel;

            AttachHandlers();
        }

        public ExportToExcelViewModel ExportToExcelViewModel
        {
            get => (ExportToExcelViewModel)GetValue(ExportToExcelViewModelProperty);
            set => SetValue(ExportToExcelViewModelProperty, value);
        }

        private void AttachHandlers()
        {
            WeakEventManager<ExportToExcelViewModel, EventArgs>.AddHandler(
                ExportToExcelViewModel,
                nameof(ExportToExcelViewModel.RequestClose),
                ExportToExcelViewModel_RequestClose
            );
        }

        internal void ExportToExcelViewModel_RequestClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
