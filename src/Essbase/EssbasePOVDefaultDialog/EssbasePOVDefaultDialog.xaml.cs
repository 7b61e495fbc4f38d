/*
 * Hosts the POV defaults view model in a WPF window and closes the window when the view model asks
 * it to. Initialise must run after construction. It takes the Unity container from the service
 * locator, resolves the view model into the dependency property, and subscribes to RequestClose.
 * The close handler copies the event's value into DialogResult and then closes the window.
 */
using System.Windows;

using Common.Extensions;

using Data;

using CommonServiceLocator;
using Unity;

namespace Essbase.EssbasePOVDefaultDialog
{
    public partial class EssbasePOVDefaultDialog : Window
    {
        public static readonly DependencyProperty EssbasePOVDefaultViewModelProperty =
            DependencyProperty.Register(nameof(EssbasePOVDefaultViewModel), typeof(EssbasePOVDefaultViewModel), typeof(EssbasePOVDefaultDialog));

        private IUnityContainer _container;

        public EssbasePOVDefaultDialog()
        {
            InitializeComponent();
        }

        public EssbasePOVDefaultViewModel EssbasePOVDefaultViewModel
        {
            get => (EssbasePOVDefaultViewModel)GetValue(EssbasePOVDefaultViewModelProperty);
            set => SetValue(EssbasePOVDefaultViewModelProperty, value);
        }

        /// <summary>
        /// The event's Value becomes DialogResult, so true means the defaults were confirmed and
        /// false means cancelled.
        /// </summary>
        internal void EssbasePOVDefaultViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            DialogResult = e.Value;
            Close();
        }

        internal void Initialise()
        {
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            EssbasePOVDefaultViewModel = _container.Resolve<EssbasePOVDefaultViewModel>();

            // Subscribing through WeakEventManager means the view model does not hold a strong
            // reference that keeps this window alive.
            WeakEventManager<EssbasePOVDefaultViewModel, RequestCloseEventArgs>.AddHandler(
                EssbasePOVDefaultViewModel,
                nameof(EssbasePOVDefaultViewModel.RequestClose),
                EssbasePOVDefaultViewModel_RequestClose);
        }
    }
}
