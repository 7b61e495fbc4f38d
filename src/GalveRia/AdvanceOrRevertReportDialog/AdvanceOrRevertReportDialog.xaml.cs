/*
 * Hosts an AdvanceOrRevertReportViewModel in a WPF window and closes the window when that view
 * model raises RequestClose. The view model sits in a dependency property so XAML bindings can
 * reach it. The parameterised constructor runs InitializeComponent first, then stores the view
 * model, then subscribes through WeakEventManager, which holds the window only weakly.
 */
using System;
using System.Windows;
using EnsureThat;

namespace GalveRia.AdvanceOrRevertReportDialog
{
    /// <summary>
    /// Interaction logic for AdvanceOrRevertReportDialog.xaml
    /// </summary>
    public partial class AdvanceOrRevertReportDialog : Window
    {
        /// <summary>
        /// Registered without metadata, so the value stays null until the parameterised constructor
        /// assigns it.
        /// </summary>
        public static readonly DependencyProperty AdvanceOrRevertReportViewModelProperty = DependencyProperty.Register("AdvanceOrRevertReportViewModel", typeof(AdvanceOrRevertReportViewModel), typeof(AdvanceOrRevertReportDialog));
        public AdvanceOrRevertReportViewModel AdvanceOrRevertReportViewModel
        {
            get { return (AdvanceOrRevertReportViewModel)GetValue(AdvanceOrRevertReportViewModelProperty); }
            set { SetValue(AdvanceOrRevertReportViewModelProperty, value); }
        }

        /// <summary>
        /// Default constructor, XAML will initialize this class or's view model
        /// </summary>
        public AdvanceOrRevertReportDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null view model makes Ensure throw before anything is assigned or subscribed.
        /// </summary>
        public AdvanceOrRevertReportDialog(AdvanceOrRevertReportViewModel advanceOrRevertReportViewModel)
            : this()
        {
            Ensure.That(advanceOrRevertReportViewModel, "advanceOrRevertReportViewModel").IsNotNull();

            AdvanceOrRevertReportViewModel = advanceOrRevertReportViewModel;

            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // The event is looked up by the string "RequestClose", so renaming the view model's
            // event breaks this subscription at run time rather than at compile time.
            WeakEventManager<AdvanceOrRevertReportViewModel, EventArgs>.AddHandler(AdvanceOrRevertReportViewModel, "RequestClose", AdvanceOrRevertReportViewModel_RequestClose);
        }

        internal void AdvanceOrRevertReportViewModel_RequestClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
