/*
 * Moves keyboard focus to the tree's selected item container each time
 * RadTreeView.SelectedContainer changes, observed through a dependency property descriptor.
 */
using System;
using System.ComponentModel;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace DocumentSegments.Behaviors
{
    internal sealed class TreeViewSelectedItemFocusBehavior : Behavior<RadTreeView>
    {
        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void OnSelectionChanged(object sender, EventArgs eventArgs)
        {
            // SelectedContainer is null when the selection is cleared, so there is nothing to
            // focus.
            if (AssociatedObject.SelectedContainer is not null)
            {
                AssociatedObject.SelectedContainer.Focus();
            }
        }

        private void AttachHandlers()
        {
            var dependencyPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(RadTreeView.SelectedContainerProperty, typeof(RadTreeView));

            // If no descriptor is found, no handler is attached and the behavior does nothing.
            if (dependencyPropertyDescriptor is not null)
            {
                dependencyPropertyDescriptor.AddValueChanged(AssociatedObject, OnSelectionChanged);
            }
        }
    }
}
