/*
 * Locks a wizard tab control so only the selected tab is enabled, then moves keyboard focus into
 * the new page. On each selection change every generated tab container is enabled or disabled. For
 * the selected one, a deferred dispatcher action focuses the tab and steps focus into its content.
 * It then compares the page view model's header with resource strings and focuses a named field
 * that FindChild locates by a depth-first visual tree search.
 */
using Dialogs.NewDocumentWizard.Properties;
using Dialogs.NewDocumentWizard.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Behaviors
{
    public class TabItemsSelectionBehavior : Behavior<RadTabControl>
    {
        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // Subscribed weakly, so the tab control does not keep this behavior alive through the
            // handler.
            WeakEventManager<RadTabControl, SelectionChangedEventArgs>.AddHandler(AssociatedObject, "SelectionChanged", OnSelectionChanged);
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is RadTabControl tabControl))
                return;

            var selectedItem = tabControl.SelectedItem;
            foreach (var item in tabControl.ItemsSource)
            {
                // Containers not yet generated come back null and are skipped, so their enabled
                // state is left unchanged.
                var tabItem = tabControl.ItemContainerGenerator.ContainerFromItem(item) as RadTabItem;
                if (tabItem is null)
                    continue;

                // Disabling every other tab means the user cannot move the selection by clicking
                // another tab header.
                tabItem.IsEnabled = item == selectedItem;

                if (item == selectedItem)
                {
                    // Deferred through the dispatcher so focus is set after the selection change
                    // has been processed rather than during it.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (!(selectedItem is WizardPageBaseViewModel viewModel))
                            return;

                        tabItem.Focus();
                        // Moving focus down from the tab header steps into the page content, which
                        // stays focused for pages whose named field is not found.
                        tabItem.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));

                        if (viewModel.Header == Resources.ReportPageName)
                        {
                            var tb = FindChild<TextBox>(tabControl, "NewDocumentWizardViewReportNameTextBox");
                            if (!(tb is null))
                            {
                                tb.Focus();
                                return;
                            }
                        }
                        else if (viewModel.Header == Resources.EntityPageName)
                        {
                            var urlTextBox = FindChild<TextBox>(tabControl, "NewDocumentWizardViewIdentifierSchemeUrlTextBox");
                            var entityIdentifierTextBox = FindChild<TextBox>(tabControl, "NewDocumentWizardViewEntityIdentifierTextBox");

                            // A blank URL field takes focus first; once it holds text, focus goes
                            // to the entity identifier instead.
                            if (!(urlTextBox is null) && string.IsNullOrWhiteSpace(urlTextBox.Text))
                            {
                                urlTextBox.Focus();
                                return;
                            }

                            if (!(entityIdentifierTextBox is null))
                            {
                                entityIdentifierTextBox.Focus();
                                return;
                            }
                        }
                        else if (viewModel.Header == Resources.PeriodsPageName)
                        {
                            var reportDateRadDatePicker = FindChild<RadDatePicker>(tabControl, "NewDocumentWizardViewReportDateRadDatePicker");
                            reportDateRadDatePicker?.Focus();
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Depth-first search: a child that is not T is searched recursively, a T with the wrong
        /// name is skipped without looking inside it, and a null or empty name matches the first T
        /// found. For example, searching for TextBox B inside a Grid holding TextBox A that
        /// contains B returns null, because A is a TextBox and its children are never visited.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
            where T : DependencyObject
        {
            if (parent is null)
                return null;

            T foundChild = null;
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                
                // if the child isn't of the request child type go deeper
                if (!(child is T))
                {
                    foundChild = FindChild<T>(child, childName);

                    // was the child found?
                    if (foundChild != null)
                        break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    if (!(child is FrameworkElement frameworkElement) || frameworkElement.Name != childName)
                        continue;
                    
                    foundChild = (T) child;
                    break;
                }
                else
                {
                    // child element found.
                    foundChild = (T) child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
