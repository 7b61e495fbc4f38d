namespace GalveRia.CustomValidation
{
    using EnsureThat;

    using Data;
    using System.Windows;

    /// <summary>
    /// Interaction logic for CustomValidationRuleEditorDialog.xaml
    /// </summary>
    public partial class CustomValidationRuleEditorDialog : Window
    {
        /// <summary>
        /// The backing dependency property for the viewmodel used by the dialog
        /// </summary>
        public static readonly DependencyProperty CustomValidationRuleEditorViewModelProperty =
            DependencyProperty.Register("CustomValidationRuleEditorViewModel", 
            typeof(CustomValidationRuleEditorViewModel), 
            typeof(CustomValidationRuleEditorDialog));

        /// <summary>
        /// Initializes a new instance of the CustomValidationRuleEditorDialog class.
        /// </summary>
        public CustomValidationRuleEditorDialog()
        {
            // The XAML binds DataContext to the CustomValidationRuleEditorViewModel property of
            // this window, so the view follows whatever viewmodel is set.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the CustomValidationRuleEditorDialog class.
        /// </summary>
        /// <param name="customValidationRuleEditorViewModel">
        /// The viewmodel used as a datacontext for the dialog
        /// </param>
        public CustomValidationRuleEditorDialog(CustomValidationRuleEditorViewModel customValidationRuleEditorViewModel) : this()
        {
            // Null is rejected because AttachHandlers subscribes to the viewmodel.
            Ensure.That(customValidationRuleEditorViewModel).IsNotNull();

            // Must be set before AttachHandlers, which subscribes to this same instance.
            this.CustomValidationRuleEditorViewModel = customValidationRuleEditorViewModel;
            // Subscribes through a weak event, so the viewmodel does not keep the dialog alive.
            this.AttachHandlers();
        }

        /// <summary>
        /// Gets or sets the viewmodel that acts as the dialog datacontext.
        /// </summary>
        public CustomValidationRuleEditorViewModel CustomValidationRuleEditorViewModel
        {
            // Backed by a dependency property so the XAML DataContext binding is notified of
            // changes.
            get { return (CustomValidationRuleEditorViewModel)this.GetValue(CustomValidationRuleEditorViewModelProperty); }
            set { this.SetValue(CustomValidationRuleEditorViewModelProperty, value); }
        }

        /// <summary>
        /// Attaches handlers to the events exposed by the viewmodel
        /// </summary>
        private void AttachHandlers()
        {
            // Listen for the view model telling us that we should close
            WeakEventManager<CustomValidationRuleEditorViewModel, RequestCloseEventArgs>.AddHandler(
                 this.CustomValidationRuleEditorViewModel,
                 "RequestClose",
                 this.CustomValidationRuleEditorViewModel_RequestClose);
        }

        /// <summary>
        /// Handles the RequestClose event of the CustomValidationRuleEditorViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="RequestCloseEventArgs"/> instance containing the event data.
        /// </param>
        private void CustomValidationRuleEditorViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog already closes it and
            // returns e.Value to the caller.
            this.DialogResult = e.Value;
            // Also closes the window when it was not opened modally.
            this.Close();
        }
    }
}
