/*
 * Selects the first combo box item while IsActive is true. This is applied when the behavior
 * attaches, when IsActive changes, and when a binding pushes a new ItemsSource. TargetUpdated is
 * raised only for bindings with NotifyOnTargetUpdated enabled.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace Common.Behaviors
{
    public sealed class SelectFirstComboBoxItemBehavior : Behavior<RadComboBox>
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(SelectFirstComboBoxItemBehavior), new PropertyMetadata(false, OnIsActiveChanged));

        public bool IsActive
        {
            get => (bool) GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        protected override void OnAttached()
        {
            WeakEventManager<RadComboBox, DataTransferEventArgs>.AddHandler(AssociatedObject, "TargetUpdated", OnTargetUpdated);
            SetSelectedItem();
        }

        private void OnTargetUpdated(object sender, DataTransferEventArgs args)
        {
            // Ignores target updates for any bound property other than ItemsSource.
            if(args.Property != System.Windows.Controls.ItemsControl.ItemsSourceProperty)
            {
                return;
            }

            SetSelectedItem();
        }

        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (SelectFirstComboBoxItemBehavior)d;
            behavior.SetSelectedItem();
        }
        
        private void SetSelectedItem()
        {
            // AssociatedObject is null if IsActive is set before attach; OnAttached applies the
            // selection later. Changing IsActive to false also returns here, so an existing
            // selection is kept rather than cleared.
            if (!IsActive || AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.SelectedIndex = 0;
        }
    }
}
