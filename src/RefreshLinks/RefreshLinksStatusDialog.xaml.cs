/*
 * Shows refresh progress, starts the refresh once content is rendered, and closes itself when the
 * view model asks, keeping the updated anchor ids and the result for the caller. The closing
 * handler vetoes closing while the view model is processing or busy. A flag set when closing goes
 * ahead makes a later close request do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using EnsureThat;
using Data;

// ReSharper disable InconsistentNaming

namespace RefreshLinks
{
    internal partial class RefreshLinksStatusDialog
    {
        /// <summary>
        /// Set once closing proceeds; RequestClose checks it so a request arriving after the window
        /// has begun closing does not set DialogResult or call Close again.
        /// </summary>
        private bool _isDialogAlreadyClosed;

        internal static readonly DependencyProperty RefreshLinksStatusViewModelProperty =
            DependencyProperty.Register("RefreshLinksStatusViewModel", 
                typeof(RefreshLinksStatusViewModel), typeof(RefreshLinksStatusDialog));

        public ISet<string> ModifiedAnchors { get; set; }


        public RefreshLinksStatusDialog()
        {
            InitializeComponent();

            // Weakly subscribes to its own ContentRendered, so the refresh starts only after the
            // window has been drawn.
            WeakEventManager<RefreshLinksStatusDialog, EventArgs>.AddHandler(this,
                nameof(ContentRendered), RefreshLinksStatusDialog_ContentRendered);
        }

        public RefreshLinksStatusDialog(RefreshLinksStatusViewModel refreshLinksStatusViewModel): this ()
        {
            Ensure.That(refreshLinksStatusViewModel, nameof(refreshLinksStatusViewModel)).IsNotNull();

            RefreshLinksStatusViewModel = refreshLinksStatusViewModel;

            AttachHandlers();
        }

        public RefreshLinksStatusViewModel RefreshLinksStatusViewModel
        {
            get { return (RefreshLinksStatusViewModel)GetValue(RefreshLinksStatusViewModelProperty); }
            set { SetValue(RefreshLinksStatusViewModelProperty, value); }
        }

        private void AttachHandlers()
        {
            WeakEventManager<RefreshLinksStatusViewModel, RefreshLinksEventArgs>.AddHandler(RefreshLinksStatusViewModel,
                nameof(RefreshLinksStatusViewModel.RequestClose), RefreshLinksStatusViewModel_RequestClose);
        }

        /// <summary>
        /// ModifiedAnchors is set before Close so the caller can read it once ShowDialog returns;
        /// e.Value becomes the DialogResult that ShowDialog returns.
        /// </summary>
        internal void RefreshLinksStatusViewModel_RequestClose(object sender, RefreshLinksEventArgs e)
        {
            if (_isDialogAlreadyClosed) return;

            ModifiedAnchors = e.UpdatedTagAnchorIds;
            DialogResult = e.Value;
            Close();
        }

        private void RefreshLinksStatusDialog_Window_Closing(object sender, CancelEventArgs e)
        {
            // With no view model, closing always goes ahead.
            if (RefreshLinksStatusViewModel != null)
                if (RefreshLinksStatusViewModel.IsProcessing || RefreshLinksStatusViewModel.IsBusy)
                {
                    // Cancelling keeps the window open while work runs; the flag stays false, so a
                    // later RequestClose still closes the window.
                    e.Cancel = true;
                    return;
                }

            _isDialogAlreadyClosed = true;
        }

        private void RefreshLinksStatusDialog_ContentRendered(object sender, EventArgs e)
        {
            // Needs the view model to be set, so the dialog must be built with the view-model
            // constructor.
            RefreshLinksStatusViewModel.RunRefreshLinksProcess();
        }
    }
}
