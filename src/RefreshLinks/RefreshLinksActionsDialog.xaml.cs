/*
 * Shows a dialog window that closes when its view model asks: RequestClose closes it with a true
 * DialogResult, CancelRequestClose with false. The view-model constructor stores the model in a
 * dependency property, so XAML bindings can reach it. It then subscribes through WeakEventManager,
 * so the model's events do not keep the window alive.
 */
using System;
using System.Windows;
using EnsureThat;

// ReSharper disable InconsistentNaming

namespace RefreshLinks
{
    internal partial class RefreshLinksActionsDialog
    {
        internal static readonly DependencyProperty RefreshLinksActionsViewModelProperty =
            DependencyProperty.Register("RefreshLinksActionsViewModel",
                typeof(RefreshLinksActionsViewModel), typeof(RefreshLinksActionsDialog));

        public RefreshLinksActionsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the XAML tree exists before the model
        /// is set. Handlers are attached only here, so a dialog built without a model never closes
        /// on model events.
        /// </summary>
        public RefreshLinksActionsDialog(RefreshLinksActionsViewModel refreshLinksActionsViewModel): this()
        {
            Ensure.That(refreshLinksActionsViewModel, nameof(refreshLinksActionsViewModel)).IsNotNull();

            RefreshLinksActionsViewModel = refreshLinksActionsViewModel;

            AttachHandlers();
        }

        public RefreshLinksActionsViewModel RefreshLinksActionsViewModel
        {
            get { return (RefreshLinksActionsViewModel)GetValue(RefreshLinksActionsViewModelProperty); }
            set { SetValue(RefreshLinksActionsViewModelProperty, value); }
        }

        private void AttachHandlers()
        {
            // Handlers bind to the model held at this moment; assigning a different model to the
            // property later does not move them.
            WeakEventManager<RefreshLinksActionsViewModel, EventArgs>.AddHandler(RefreshLinksActionsViewModel,
                nameof(RefreshLinksActionsViewModel.RequestClose), RefreshLinksActionsViewModel_RequestClose);

            WeakEventManager<RefreshLinksActionsViewModel, EventArgs>.AddHandler(RefreshLinksActionsViewModel,
                nameof(RefreshLinksActionsViewModel.CancelRequestClose), RefreshLinksActionsViewModel_CancelRequestClose);
        }

        /// <summary>
        /// DialogResult is the value ShowDialog returns to the caller: true means confirm, false in
        /// the cancel handler below means cancel.
        /// </summary>
        internal void RefreshLinksActionsViewModel_RequestClose(object sender, EventArgs e)
        {
            DialogResult = true;
            Close();
        }

        internal void RefreshLinksActionsViewModel_CancelRequestClose(object sender, EventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
