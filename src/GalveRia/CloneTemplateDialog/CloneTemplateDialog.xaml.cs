/*
 * Hosts a CloneTemplateViewModel in a window and closes the window when the view model raises
 * RequestClose. The view model is kept in a dependency property so the XAML can bind to it. The
 * parameterless constructor only builds the visual tree. The other constructor chains to it, then
 * rejects a null model, stores the model and subscribes to its close request.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using EnsureThat;

namespace GalveRia.CloneTemplateDialog
{
    /// <summary>
    /// Interaction logic for CloneTemplateDialog.xaml
    /// </summary>
    public partial class CloneTemplateDialog
    {
        #region Bindable Properties Declarations

        public static readonly DependencyProperty CloneTemplateViewModelProperty =
            DependencyProperty.Register("CloneTemplateViewModel",
                typeof(CloneTemplateViewModel),
                typeof(CloneTemplateDialog));

        public CloneTemplateViewModel CloneTemplateViewModel
        {
            get => (CloneTemplateViewModel) GetValue(CloneTemplateViewModelProperty);
            set => SetValue(CloneTemplateViewModelProperty, value);
        }

        #endregion

        #region Constructors

        public CloneTemplateDialog()
        {
            InitializeComponent();
        }

        [SuppressMessage("ReSharper", "UseNameofExpressionForArgument")]
        public CloneTemplateDialog(CloneTemplateViewModel cloneTemplateViewModel) : this()
        {
            // The view model must exist before anything is stored or subscribed, so a null
            // argument fails here.
            Ensure.That(cloneTemplateViewModel, "cloneTemplateViewModel").IsNotNull();

            CloneTemplateViewModel = cloneTemplateViewModel;

            AttachHandlers();
        }

        void AttachHandlers()
        {
            // WeakEventManager holds the dialog only weakly, so the view model's event does not
            // keep a closed dialog alive.
            WeakEventManager<CloneTemplateViewModel, EventArgs>.AddHandler(CloneTemplateViewModel,
                nameof(CloneTemplateViewModel.RequestClose), CloneTemplateViewModel_RequestClose);
        }


        /// <summary>
        /// Closing needs no arguments from the view model, so this dialog never sets a
        /// DialogResult.
        /// </summary>
        internal void CloneTemplateViewModel_RequestClose(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Loaded Event Handlers
        #endregion

        #region Button Event Handlers
        #endregion

        #region Static Event Handlers
        #endregion
    }
}
