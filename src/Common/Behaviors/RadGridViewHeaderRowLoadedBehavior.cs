/*
 * Gives each grid's header row a themed context menu with sort, group and column-visibility
 * commands for the column that was right-clicked. When the header row loads, an empty menu is
 * attached to it. Each time the menu opens, its items are rebuilt for the header cell under the
 * pointer. A click is then recognized by searching the clicked item's header text for resource
 * substrings. Sort and group changes are applied inside a single deferred refresh. Every handler
 * is subscribed through WeakEventManager, so the grid and the menus hold only weak references to
 * this behavior.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Binding = System.Windows.Data.Binding;
using ColumnSortDescriptor = Telerik.Windows.Controls.GridView.ColumnSortDescriptor;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace Common.Behaviors
{
    public sealed class RadGridViewHeaderRowLoadedBehavior : Behavior<RadGridView>
    {
        protected override void OnAttached()
        {
            WeakEventManager<RadGridView, RowLoadedEventArgs>.AddHandler(AssociatedObject, "RowLoaded", GridOnRowLoaded);
        }

        protected override void OnDetaching()
        {
            WeakEventManager<RadGridView, RowLoadedEventArgs>.RemoveHandler(AssociatedObject, "RowLoaded", GridOnRowLoaded);
        }

        private void GridOnRowLoaded(object sender, RowLoadedEventArgs e)
        {
            // Only the header row gets a menu. If RowLoaded fires again for a header row, a new
            // menu is built and set in place of the old one.
            if (!(e.Row is GridViewHeaderRow headerRow))
            {
                return;
            }

            var contextMenu = new RadContextMenu();
            // Copies the grid's theme onto the menu so it looks like the grid.
            StyleManager.SetTheme(contextMenu, StyleManager.GetTheme(AssociatedObject));
            WeakEventManager<RadContextMenu, RoutedEventArgs>.AddHandler(contextMenu, "Opened", ContextMenuOpened);
            WeakEventManager<RadContextMenu, RoutedEventArgs>.AddHandler(contextMenu, "ItemClick", ContextMenuItemClick);
            RadContextMenu.SetContextMenu(headerRow, contextMenu);
        }

        private void ContextMenuOpened(object sender, RoutedEventArgs e)
        {
            var contextMenu = (RadContextMenu)sender;
            // One menu serves the whole header row, so the clicked cell is what identifies the
            // column. A right-click that is not on a header cell closes the menu instead.
            var header = contextMenu.GetClickedElement<GridViewHeaderCell>();
            if (header != null)
            {
                // Items are rebuilt on every open because the target column can differ from one
                // opening to the next.
                contextMenu.Items.Clear();
                var headerColumn = GetHeader(header.Column);

                // Each command's header embeds the column header. ContextMenuItemClick recognizes
                // the command only by finding a resource substring in this text, so these format
                // strings and the matching substrings must stay in step.
                var menuItem = new RadMenuItem {Header = string.Format(Common.Properties.Resources.GridViewHeaderMenuSortAscending, headerColumn)};
                contextMenu.Items.Add(menuItem);

                menuItem = new RadMenuItem { Header = string.Format(Common.Properties.Resources.GridViewHeaderMenuSortDescending, headerColumn) };
                contextMenu.Items.Add(menuItem);

                menuItem = new RadMenuItem { Header = string.Format(Common.Properties.Resources.GridViewHeaderMenuClearSorting, headerColumn) };
                contextMenu.Items.Add(menuItem);

                menuItem = new RadMenuItem { Header = string.Format(Common.Properties.Resources.GridViewHeaderMenuGroupBy, headerColumn) };
                contextMenu.Items.Add(menuItem);

                menuItem = new RadMenuItem { Header = string.Format(Common.Properties.Resources.GridViewHeaderMenuUnGroup, headerColumn) };
                contextMenu.Items.Add(menuItem);

                menuItem = new RadMenuItem { Header = Common.Properties.Resources.GridViewHeaderMenuChooseColumns };
                contextMenu.Items.Add(menuItem);

                // Keeps a reference to the choose-columns item so that one checkable child per
                // grid column can be nested under it.
                var columnVisibilityMenuItem = menuItem;

                foreach (var column in AssociatedObject.Columns)
                {
                    menuItem = new RadMenuItem
                    {
                        Header = GetHeader(column),
                        IsCheckable = true,
                        IsChecked = true,
                    };
                    // The two-way binding to the column's IsVisible makes toggling the check show
                    // or hide the column directly. It also makes the check reflect the column's
                    // current visibility, which overrides the IsChecked value set above.
                    var bindingChecked = new Binding("IsVisible")
                    {
                        Mode = BindingMode.TwoWay,
                        Source = column
                    };
                    menuItem.SetBinding(RadMenuItem.IsCheckedProperty, bindingChecked);
                    columnVisibilityMenuItem.Items.Add(menuItem);
                }
            }
            else
            {
                contextMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// Only a header whose type is exactly TextBlock is reduced to its Text. A string, a
        /// TextBlock subclass or any other object is returned unchanged, and a null header yields
        /// null. Example: a TextBlock header showing Price returns the string Price.
        /// </summary>
        private static object GetHeader(GridViewColumn column)
        {
            object result = string.Empty;

            if (column.Header?.GetType() == typeof(TextBlock))
            {
                if (column.Header is TextBlock textBlock)
                {
                    result = textBlock.Text;
                }
            }
            else
            {
                result = column.Header;
            }

            return result;
        }

        /// <summary>
        /// Runs for clicks on every item in the menu, including the nested column-visibility items.
        /// </summary>
        private void ContextMenuItemClick(object sender, RoutedEventArgs e)
        {
            var header = ((RadContextMenu)sender).GetClickedElement<GridViewHeaderCell>();
            var item = ((RadRoutedEventArgs)e).OriginalSource as RadMenuItem;

            var column = header.Column;

            // Nested column items are handled by their IsVisible binding, so only top-level
            // commands continue past this point.
            if (item.Parent is RadMenuItem)
            {
                return;
            }

            // The header text is the only command identifier. The checks below are tried in order,
            // and the first substring that matches decides the action.
            var command = Convert.ToString(item.Header);

            // DeferRefresh batches the descriptor removal and addition, so the grid re-sorts or
            // regroups only once, when the block ends.
            using (AssociatedObject.DeferRefresh())
            {
                // Sorting removes this column's existing descriptor before adding the new one, so
                // this menu never leaves two descriptors on one column. Descriptors on other
                // columns are kept, so sorts build up across columns.
                var existedColumnSortDescriptor = AssociatedObject.SortDescriptors.OfType<ColumnSortDescriptor>().Where(d => d.Column == column).FirstOrDefault();
                if (command.Contains(Common.Properties.Resources.GridViewHeaderMenuStringIsSortAscending))
                {
                    if (existedColumnSortDescriptor != null)
                    {
                        AssociatedObject.SortDescriptors.Remove(existedColumnSortDescriptor);
                    }

                    var descriptor = new ColumnSortDescriptor
                    {
                        Column = column,
                        SortDirection = ListSortDirection.Ascending,
                    };
                    AssociatedObject.SortDescriptors.Add(descriptor);
                }
                else if (command.Contains(Common.Properties.Resources.GridViewHeaderMenuStringIsSortDescending))
                {
                    if (existedColumnSortDescriptor != null)
                    {
                        AssociatedObject.SortDescriptors.Remove(existedColumnSortDescriptor);
                    }

                    var descriptor = new ColumnSortDescriptor
                    {
                        Column = column,
                        SortDirection = ListSortDirection.Descending,
                    };
                    AssociatedObject.SortDescriptors.Add(descriptor);
                }
                else if (command.Contains(Common.Properties.Resources.GridViewHeaderMenuStringIsClearSorting))
                {
                    if (existedColumnSortDescriptor != null)
                    {
                        AssociatedObject.SortDescriptors.Remove(existedColumnSortDescriptor);
                    }
                }
                else if (command.Contains(Common.Properties.Resources.GridViewHeaderMenuStringIsGroupBy))
                {
                    // Group By does nothing if the column is already grouped. A new group sorts
                    // ascending.
                    var existedColumnGroupDesriptor = AssociatedObject.GroupDescriptors.OfType<ColumnGroupDescriptor>().Where(d => d.Column == column).FirstOrDefault();
                    if (existedColumnGroupDesriptor == null)
                    {
                        var groupDescriptor = new ColumnGroupDescriptor()
                        {
                            Column = column,
                            SortDirection = ListSortDirection.Ascending,
                        };
                        AssociatedObject.GroupDescriptors.Add(groupDescriptor);
                    }
                }
                else if (command.Contains(Common.Properties.Resources.GridViewHeaderMenuStringIsUnGroup))
                {
                    var existedColumnGroupDesriptor = AssociatedObject.GroupDescriptors.OfType<ColumnGroupDescriptor>().Where(d => d.Column == column).FirstOrDefault();
                    if (existedColumnGroupDesriptor != null)
                    {
                        AssociatedObject.GroupDescriptors.Remove(existedColumnGroupDesriptor);
                    }
                }
            }
        }
    }
}
