/*
 * A modal window for picking one enumeration member through a ValueInputViewModel. The view-model
 * constructor stores that model in a dependency property for XAML bindings and subscribes to its
 * RequestClose. Callers then set TypeName, which makes the view model load the members. After
 * ShowDialog returns, they read SelectedValue, which passes straight through from the view model.
 */
using Data;
using System.Windows;
using EnsureThat;

namespace GalveRia.ValueInputDialog
{
    /// <summary>
    /// Interaction logic for ValueInputDialog.xaml
    /// </summary>
    public partial class ValueInputDialog : Window
    {
        #region Public Properties
        public ValueInputViewModel ValueInputViewModel
        {
            get { return (ValueInputViewModel)GetValue(ValueInputViewModelProperty); }
            set { SetValue(ValueInputViewModelProperty, value); }
        }
        public static readonly DependencyProperty ValueInputViewModelProperty =
            DependencyProperty.Register("ValueInputViewModel", typeof(ValueInputViewModel), typeof(ValueInputDialog));

        /// <summary>
        /// TypeName is kept here and also pushed into the view model. The setter needs
        /// ValueInputViewModel to be set first, as the view-model constructor does.
        /// </summary>
        private string _typeName = null;
        public string TypeName
        {
            get { return _typeName; }
            set
            {
                _typeName = value;
                this.ValueInputViewModel.TypeName = _typeName;
            }
        }

        /// <summary>
        /// Holds the member the user chose. It can also be the first member that was picked when
        /// TypeName was set, or null if that type had no members.
        /// </summary>
        public TaxonomyData.EnumMember SelectedValue
        {
            get { return this.ValueInputViewModel.SelectedValue; }
        }
        #endregion

        #region Construction
        public ValueInputDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for this View
        /// </summary>
        /// <param name="valueInputViewModel"></param>
        public ValueInputDialog(ValueInputViewModel valueInputViewModel) : this()
        {
            Ensure.That(valueInputViewModel, "valueInputViewModel").IsNotNull();
            this.ValueInputViewModel = valueInputViewModel;
            AttachHandlers();
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Subscribe to ViewModel events
        /// </summary>
        private void AttachHandlers()
        {
            // The weak subscription does not let the view model keep this window alive after it
            // closes.
            WeakEventManager<ValueInputViewModel, System.EventArgs>.AddHandler(
            this.ValueInputViewModel,
            "RequestClose",
            ValueInputViewModel_RequestClose);
        }

        /// <summary>
        /// Handle the close request from the ViewModel.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void ValueInputViewModel_RequestClose(object sender, System.EventArgs e)
        {
            // Every close request counts as acceptance. For a window shown with ShowDialog,
            // setting DialogResult makes ShowDialog return true.
            this.DialogResult = true;
            this.Close();
        }
        #endregion
    }
}
