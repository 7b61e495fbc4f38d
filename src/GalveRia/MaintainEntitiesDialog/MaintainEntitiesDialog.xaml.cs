/*
 * Hosts a maintenance view model in a window: the view model comes in through the constructor, is
 * stored in a dependency property, and its RequestClose event closes the window. Escape cancels an
 * edit or an add that is under way, and closes the window only when neither is active.
 */
using System.Windows;
using System.Windows.Input;
using EnsureThat;

namespace GalveRia.MaintainEntitiesDialog
{
    /// <summary>
    /// Interaction logic for MaintainEntitiesDialog.xaml
    /// </summary>
    public partial class MaintainEntitiesDialog
    {
        #region Dependency Properties

        /// <summary>
        /// Backing store for the view model property, registered so XAML can bind to it; it has no
        /// default value and no change callback.
        /// </summary>
        public static readonly DependencyProperty MaintainEntitiesViewModelProperty =
            DependencyProperty.Register("MaintainEntitiesViewModel", typeof(MaintainEntitiesViewModel), typeof(MaintainEntitiesDialog));

        #endregion

        /// <summary>
        /// Gets or sets an instance of <see cref="MaintainEntitiesViewModel"/> to be used for this dialog.
        /// </summary>
        public MaintainEntitiesViewModel MaintainEntitiesViewModel
        {
            get { return (MaintainEntitiesViewModel) GetValue(MaintainEntitiesViewModelProperty); }
            set { SetValue(MaintainEntitiesViewModelProperty, value); }
        }

        /// <summary>
        /// Creates the window without a view model or a RequestClose subscription, so nothing
        /// raised by a view model can close a window built this way.
        /// </summary>
        public MaintainEntitiesDialog()
        {
            InitializeComponent();
        }

        public MaintainEntitiesDialog(MaintainEntitiesViewModel maintainEntitiesViewModel)
            : this()
        {
            // A null view model throws here, before it is stored or any handler is attached.
            Ensure.That(maintainEntitiesViewModel, nameof(maintainEntitiesViewModel)).IsNotNull();
            MaintainEntitiesViewModel = maintainEntitiesViewModel;

            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // It is not essential to unhook since we are using WeakEventManager
            WeakEventManager<MaintainEntitiesViewModel, System.EventArgs>.AddHandler(MaintainEntitiesViewModel, nameof(MaintainEntitiesViewModel.RequestClose), MaintainEntitiesViewModel_RequestClose);
        }

        internal void MaintainEntitiesViewModel_RequestClose(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Edit mode is checked before add mode, so if both flags were set only the edit would
            // be cancelled.
            if (e.Key == Key.Escape)
            {
                Window window = DataContext as Window;

                if (MaintainEntitiesViewModel.InEditMode)
                {
                    MaintainEntitiesViewModel.EditCancelCommand.Execute(null);
                }
                else if (MaintainEntitiesViewModel.InAddMode)
                {
                    MaintainEntitiesViewModel.AddCancelCommand.Execute(null);
                }
                else
                {
                    window.Close();
                }
            }
        }
    }
}
