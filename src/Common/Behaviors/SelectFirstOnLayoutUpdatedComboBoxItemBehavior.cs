/*
 * Selects the first item once the combo box has items, checking on every layout pass until items
 * appear. After that single selection the handler unsubscribes, so later changes to the items do
 * not reselect.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace Common.Behaviors
{
    public sealed class SelectFirstOnLayoutUpdatedComboBoxItemBehavior : Behavior<RadComboBox>
    {
        protected override void OnAttached()
        {
            AssociatedObject.LayoutUpdated += OnLayoutUpdated;
        }


        private void OnLayoutUpdated(object sender, EventArgs args)
        {
            if (!AssociatedObject.HasItems)
            {
                return;
            }

            AssociatedObject.SelectedIndex = 0;
            AssociatedObject.LayoutUpdated -= OnLayoutUpdated;
        }
    }
}
