/*
 * Hosts a period-context view model in a WPF window. The container-taking constructor resolves the
 * view model from Unity, exposes it through a dependency property for XAML bindings, and closes
 * the window when the view model raises RequestClose. Escape first cancels an edit or add in
 * progress, and closes the window only when neither is active.
 */
using EnsureThat;
using System.Windows;
using System.Windows.Input;
using Unity;

namespace GalveRia.PeriodContext
{
    /// <summary>
    /// Interaction logic for PeriodContextDialog.xaml
    /// </summary>
    public partial class PeriodContextDialog : Window
    {
        #region View Model
        /// <summary>
        /// Registered as a dependency property so the window's XAML can bind to the view model and
        /// be notified when it is replaced.
        /// </summary>
        public static readonly DependencyProperty PeriodContextViewModelProperty =
            DependencyProperty.Register("PeriodContextViewModel", typeof(PeriodContextViewModel), typeof(PeriodContextDialog));
        public PeriodContextViewModel PeriodContextViewModel
        { 
            get { return (PeriodContextViewModel)this.GetValue(PeriodContextViewModelProperty); }    
            set { this.SetValue(PeriodContextViewModelProperty, value); }
        }
        #endregion

        #region Unity Dependency Injection
        IUnityContainer _container;
        #endregion

        #region Constructors
        /// <summary>
        /// Only sets up the XAML; the view model stays null here and is assigned only by the
        /// container constructor, which the Escape handler relies on.
        /// </summary>
        public PeriodContextDialog()
        {
            InitializeComponent();
        }

        public PeriodContextDialog(IUnityContainer container)
            : this()
        {
            _container = container;

            // The view model is resolved before subscribing, so its RequestClose event is the one
            // that closes this window.
            PeriodContextViewModel = _container.Resolve<PeriodContextViewModel>();
            PeriodContextViewModel.RequestClose += PeriodContextViewModel_RequestClose;
        }
        #endregion

        #region Events
        internal void PeriodContextViewModel_RequestClose(object sender, System.EventArgs e)
        {
            Close();
        }
        #endregion

        #region Window Events

        /// <summary>
        /// Escape in edit or add mode only cancels that mode and returns, so a second Escape is
        /// needed to close the window; edit mode is checked before add mode.
        /// </summary>
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (this.PeriodContextViewModel.InEditMode)
                {
                    this.PeriodContextViewModel.CancelEditCommand.Execute(null);
                    return;
                }
                else if (this.PeriodContextViewModel.InAddMode)
                {
                    this.PeriodContextViewModel.CancelAddCommand.Execute(null);
                    return;
                }                
                Close();
            }
        }

        #endregion
    }
}
