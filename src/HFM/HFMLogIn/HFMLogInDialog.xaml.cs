namespace HFM.HFMLogIn {
    using System.Windows;
    using System.Windows.Controls;

    using global::Data;

    using CommonServiceLocator;
    using Unity;

    using Services.Application.Contracts;

    /// <summary>
    /// Dialog window for <see cref="HFMLogInViewModel" />.
    /// </summary>
    /// <seealso cref="System.Windows.Window" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class HFMLogInDialog : Window {
        /// <summary>
        /// The backing dependency property for the
        /// <see cref="HFMLogInViewModel" />.
        /// </summary>
        public static readonly DependencyProperty HFMLogInViewModelProperty =
            DependencyProperty.Register("HFMLogInViewModel", typeof(HFMLogInViewModel), typeof(HFMLogInDialog));

        /// <summary>
        /// Held only for the Resolve call in Initialise.
        /// </summary>
        private IUnityContainer _container;

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public HFMLogInViewModel HFMLogInViewModel {
            get {
                return (HFMLogInViewModel)GetValue(HFMLogInViewModelProperty);
            }

            set {
                this.SetValue(HFMLogInViewModelProperty, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="HFMLogInDialog" /> class.
        /// </summary>
        public HFMLogInDialog() {
            this.InitializeComponent();
        }

        internal void HFMLogInViewModel_RequestClose(object sender, RequestCloseEventArgs e) {
            // Setting DialogResult on a window shown with ShowDialog ends the modal loop, so the
            // caller sees true, false or null.
            this.DialogResult = e.Value;
            this.Close();
        }

        /// <summary>
        /// Must run before the dialog is shown; until then HFMLogInViewModel is null and nothing is
        /// listening for RequestClose.
        /// </summary>
        internal void Initialise() {
            this._container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            this.HFMLogInViewModel = this._container.Resolve<HFMLogInViewModel>();
            // A weak handler lets the dialog be collected while the view model is still referenced
            // elsewhere.
            WeakEventManager<HFMLogInViewModel, RequestCloseEventArgs>.AddHandler(
                this.HFMLogInViewModel,
                "RequestClose",
                this.HFMLogInViewModel_RequestClose);
        }
    }
}
