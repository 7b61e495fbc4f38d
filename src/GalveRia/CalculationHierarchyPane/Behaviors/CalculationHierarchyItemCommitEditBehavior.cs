/*
 * After an inline edit in the tree finishes and the selected item is a CalculationNode, it makes
 * the pane's view model re-raise its rollup-type properties so that their bindings re-read the
 * edited node. The view model comes lazily from the service locator, and the Edited event is
 * subscribed weakly on attach and removed on detach.
 */
namespace GalveRia.CalculationHierarchyPane.Behaviors
{
    using System.Windows;
    using System.Windows.Interactivity;

    using CommonServiceLocator;

    using Telerik.Windows.Controls;

    internal sealed class CalculationHierarchyItemCommitEditBehavior : Behavior<RadTreeView>
    {
        private CalculationHierarchyViewModel _calculationHierarchyViewModel;

        private CalculationHierarchyViewModel CalculationHierarchyViewModel =>
            _calculationHierarchyViewModel ?? (_calculationHierarchyViewModel = ServiceLocator.Current.GetInstance<CalculationHierarchyViewModel>());

        protected override void OnAttached()
        {
            WeakEventManager<RadTreeView, RadTreeViewItemEditedEventArgs>.AddHandler(AssociatedObject, nameof(RadTreeView.Edited), OnEdited);
        }

        protected override void OnDetaching()
        {
            WeakEventManager<RadTreeView, RadTreeViewItemEditedEventArgs>.RemoveHandler(AssociatedObject, nameof(RadTreeView.Edited), OnEdited);
        }

        private void OnEdited(object _, RadTreeViewItemEditedEventArgs __)
        {
            // Edits of sections or of the root do not affect rollup editing, so the refresh is
            // skipped for them.
            if (!(AssociatedObject.SelectedItem is Calculations.Contracts.Models.CalculationNode)) return;

            CalculationHierarchyViewModel.RefreshSelectedRollupTypeRelatedProperties();
        }
    }
}
