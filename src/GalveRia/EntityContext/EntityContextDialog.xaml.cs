/*
 * Hosts an EntityContextViewModel in a window and closes the window when the view model raises
 * RequestClose. The Escape key steps back one level: it cancels an edit in progress, otherwise
 * cancels an add in progress, and only in neither mode closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using EnsureThat;

namespace GalveRia.EntityContext {
    /// <summary>
    /// Interaction logic for EntityContextDialog.xaml
    /// </summary>
    public partial class EntityContextDialog : Window {
        /// <summary>
        /// A dependency property lets XAML bindings reach the view model through the window itself.
        /// </summary>
        public static readonly DependencyProperty EntityContextViewModelProperty = DependencyProperty.Register("EntityContextViewModel",
            typeof(EntityContextViewModel), typeof(EntityContextDialog));
        public EntityContextViewModel EntityContextViewModel {
            get { return (EntityContextViewModel)GetValue(EntityContextViewModelProperty); }
            set { SetValue(EntityContextViewModelProperty, value); }
        }


        public EntityContextDialog() {
            InitializeComponent();
        }

        public EntityContextDialog(EntityContextViewModel entityContextViewModel) : this() {
            Ensure.That(entityContextViewModel, "entityContextViewModel").IsNotNull();

            EntityContextViewModel = entityContextViewModel;

            // This runs after the property is set, because the handler subscribes to the instance
            // the property now holds.
            AttachHandlers();
        }

        void AttachHandlers() {
            // A weak subscription, so the view model's event list does not keep the window alive
            // after it closes.
            WeakEventManager<EntityContextViewModel, EventArgs>.AddHandler(EntityContextViewModel, "RequestClose",
                                                                       EntityContextViewModel_RequestClose);
        }

        internal void EntityContextViewModel_RequestClose(object sender, EventArgs e) {
            Close();
        }

        void Window_PreviewKeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                var dialog = DataContext as Window;
                if (EntityContextViewModel.InEditMode) {
                    EntityContextViewModel.CancelEditCommand.Execute(null);
                } else if (EntityContextViewModel.InAddMode) {
                       EntityContextViewModel.CancelAddCommand.Execute(null);    
                } else {
                       dialog.Close();
                }
            }
        }

    }
}
