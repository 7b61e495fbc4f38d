/*
 * Shows an AuditTrailViewModel in a WPF window and closes the window when that view model raises
 * RequestClose. Like the report dialog, it keeps the view model in a dependency property for XAML
 * bindings, sets it after InitializeComponent, and then subscribes weakly so the view model does
 * not hold the window alive.
 */
using System;
using System.Windows;
using EnsureThat;

namespace GalveRia.AuditTrailDialog
{
    public partial class AuditTrailDialog : Window
    {
        public static readonly DependencyProperty AuditTrailViewModelProperty = DependencyProperty.Register("AuditTrailViewModel", typeof(AuditTrailViewModel), typeof(AuditTrailDialog));
        public AuditTrailViewModel AuditTrailViewModel
        {
            get { return (AuditTrailViewModel)GetValue(AuditTrailViewModelProperty); }
            set { SetValue(AuditTrailViewModelProperty, value); }
        }

        /// <summary>
        /// Default constructor, XAML will initialize this class or's view model
        /// </summary>
        public AuditTrailDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: this() builds the visual tree, Ensure rejects a null view model, and only
        /// then is the property set and the handler attached.
        /// </summary>
        public AuditTrailDialog(AuditTrailViewModel auditTrailViewModel)
            : this()
        {
            Ensure.That(auditTrailViewModel, "auditTrailViewModel").IsNotNull();

            AuditTrailViewModel = auditTrailViewModel;

            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // Subscribes by the event's string name; all three of the view model's commands reach
            // this handler.
            WeakEventManager<AuditTrailViewModel, EventArgs>.AddHandler(AuditTrailViewModel, "RequestClose", AuditTrailViewModel_RequestClose);
        }

        internal void AuditTrailViewModel_RequestClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
