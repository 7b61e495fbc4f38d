/*
 * Drives a dropdown member picker: a Telerik tree of CustomMemberItem nodes with a search box
 * above it. Typing runs a search that splits the query into terms and walks the whole Items tree.
 * The search dims or highlights each node and records every matching node's backslash-joined
 * display path in a linked list, in tree order. The up and down commands move a cursor through
 * that list, bringing each path into view and selecting it while keeping the dropdown open; the
 * clear command resets highlights and search state. All four commands are created only in the
 * DataContextChanged handler, so the search box handlers need that event to have fired first.
 * While the dropdown is open, a mouse handler on the enclosing configuration view closes it on
 * outside clicks, except for the click right after a vertical scroll.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Enums = Essbase.Enums;
using System.Windows.Input;
using System;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Telerik.Windows;
using Common.ViewModelInfrastructure;
using System.Text.RegularExpressions;
using System.Windows.Controls.Primitives;

namespace Essbase.Controls
{
    public partial class EssbaseMemberSelectorControl : UserControl
    {
        /// <summary>
        /// Makes the first SelectionChanged after construction leave the dropdown open; cleared
        /// after every SelectionChanged.
        /// </summary>
        private bool _executeInitial = false;
        /// <summary>
        /// Set by BringIntoViewAndSelectTheNode so that the next SelectionChanged leaves the
        /// dropdown open; cleared there after each selection change.
        /// </summary>
        private bool _isNavigateUpAndDownClick = false;
        /// <summary>
        /// Display paths of all matches from the last search, in the pre-order of the tree walk;
        /// null until the first search runs.
        /// </summary>
        private LinkedList<string> _linkedList = null;
        /// <summary>
        /// Cursor into _linkedList for up/down navigation; null right after a search until the
        /// first Down, and after a clear.
        /// </summary>
        private LinkedListNode<string> _linkedListNode = null;
        /// <summary>
        /// One-based position of the cursor shown in the results text, 0 when no match is selected
        /// yet; Down is disabled once it equals the match count.
        /// </summary>
        private int _searchFoundValue = 0;
        /// <summary>
        /// Set by a vertical scroll inside the dropdown so that the next outside-click check does
        /// not close it; cleared after each such check.
        /// </summary>
        private bool _isInScrollingMode = false;
        private CustomMemberItem _selectedItem = null;

        public static readonly DependencyProperty EssbaseMemberSelectorControlWidthProperty = DependencyProperty.Register("EssbaseMemberSelectorControlWidth", typeof(GridLength), typeof(EssbaseMemberSelectorControl));
        [TypeConverter(typeof(GridLengthConverter))]
        public GridLength EssbaseMemberSelectorControlWidth
        {
            get { return (GridLength)this.GetValue(EssbaseMemberSelectorControlWidthProperty); }
            set { this.SetValue(EssbaseMemberSelectorControlWidthProperty, value); }
        }

        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(IReadOnlyCollection<CustomMemberItem>), typeof(EssbaseMemberSelectorControl));
        public IReadOnlyCollection<CustomMemberItem> Items
        {
            get { return (IReadOnlyCollection<CustomMemberItem>)this.GetValue(ItemsProperty); }
            set { this.SetValue(ItemsProperty, value); }
        }

        public static readonly DependencyProperty ItemsDisplayTypeProperty = DependencyProperty.Register("ItemsDisplayType", typeof(Enums.EssbaseMemberSelectorControlDisplayItemsTypeEnum), typeof(EssbaseMemberSelectorControl), new PropertyMetadata(Enums.EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndAlias));
        public Enums.EssbaseMemberSelectorControlDisplayItemsTypeEnum ItemsDisplayType
        {
            get { return (Enums.EssbaseMemberSelectorControlDisplayItemsTypeEnum)this.GetValue(ItemsDisplayTypeProperty); }
            set { this.SetValue(ItemsDisplayTypeProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(CustomMemberItem), typeof(EssbaseMemberSelectorControl));
        public CustomMemberItem SelectedItem
        {
            get { return (CustomMemberItem)this.GetValue(SelectedItemProperty); }
            // Bindings write through SetValue and bypass this CLR setter, so the backing field is
            // only updated when the property is assigned from code, as the clear button does.
            set {
                this._selectedItem = value;
                this.SetValue(SelectedItemProperty, value);
            }
        }

        public static readonly DependencyProperty NavigateUpProperty = DependencyProperty.Register("NavigateUpCommand", typeof(Command), typeof(EssbaseMemberSelectorControl));
        public Command NavigateUpCommand
        {
            get { return (Command)this.GetValue(NavigateUpProperty); }
            set { this.SetValue(NavigateUpProperty, value); }
        }

        public static readonly DependencyProperty NavigateDownProperty = DependencyProperty.Register("NavigateDownCommand", typeof(Command), typeof(EssbaseMemberSelectorControl));
        public Command NavigateDownCommand
        {
            get { return (Command)this.GetValue(NavigateDownProperty); }
            set { this.SetValue(NavigateDownProperty, value); }
        }

        public static readonly DependencyProperty ClearSelectionButtonVisibilityProperty = DependencyProperty.Register("ClearSelectionButtonVisibility", typeof(Visibility), typeof(EssbaseMemberSelectorControl), new PropertyMetadata(Visibility.Collapsed));
        public Visibility ClearSelectionButtonVisibility
        {
            get { return (Visibility)this.GetValue(ClearSelectionButtonVisibilityProperty); }
            set { this.SetValue(ClearSelectionButtonVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(EssbaseMultiAdaptorConfigurationRowViewModel), typeof(EssbaseMemberSelectorControl));
        public EssbaseMultiAdaptorConfigurationRowViewModel ViewModel
        {
            get { return (EssbaseMultiAdaptorConfigurationRowViewModel)this.GetValue(ViewModelProperty); }
            set { this.SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Plain properties rather than dependency properties; they are null until the
        /// DataContextChanged handler assigns them.
        /// </summary>
        public ICommand ClearCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        #region Constructors
        public EssbaseMemberSelectorControl()
        {
            InitializeComponent();
            _executeInitial = true;
            // Standard (non-recycling) virtualization only creates containers for realized items,
            // which is why navigation brings a path into view before looking up its container.
            TreeViewPanel.SetVirtualizationMode(EssbaseMemberSelectorControlTreeview, Telerik.Windows.Controls.TreeView.VirtualizationMode.Standard);
        }
        #endregion
        #region Eventhandler Methods
        private void SelectAddress(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
            }
        }

        void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                // If the text box is not yet focused, give it the focus and
                // stop further processing of this click event.
                if (!tb.IsKeyboardFocusWithin)
                {
                    // Marking the click handled keeps the text box's default click handling, such
                    // as caret placement, from running on the focusing click.
                    e.Handled = true;
                    tb.Focus();
                }
            }
        }

        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            ExecuteSearch();
        }

        private void SearchTextBox_Clear(object sender, RoutedEventArgs e)
        {
            ClearCommand.Execute(null);
        }

        private void RadTreeView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Closes the dropdown on an ordinary selection, but not on the first one after
            // construction nor on one that follows search navigation; both flags are consumed here
            // either way.
            if (!_executeInitial && !_isNavigateUpAndDownClick)
            {
                this.EssbaseMemberSelectorControl_RadDropDownButton.IsOpen = false;
            }
            _executeInitial = false;
            _isNavigateUpAndDownClick = false;
        }

        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ExecuteSearch();
        }

        private void EssbaseMemberSelector_UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // New command instances replace the old ones on every data context change; the search
            // list, cursor and position are not reset here, so a previous search's state carries
            // over.
            this.SearchCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteSearchCommand, CanExecuteSearchCommand);
            this.ClearCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteClearCommand, CanExecuteClearCommand);
            this.NavigateUpCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteNavigateUpCommand, CanExecuteNavigateUpCommand);
            this.NavigateDownCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteNavigateDownCommand, CanExecuteNavigateDownCommand);
        }
        
        private void EssbaseMemberSelectorControlTreeview_Loaded(object sender, RoutedEventArgs e)
        {
            this.EssbaseMemberSelectorControlTreeview.Width = 330.0;
        }
        #endregion
        #region Command Methods
        private bool CanExecuteSearchCommand(object parameter)
        {
            return true;
        }

        private void ExecuteSearchCommand(object parameter)
        {
            // Each search starts from an empty match list and no cursor, so navigation always
            // restarts from the first match.
            _linkedList = new LinkedList<string>();
            _linkedListNode = null;
            _searchFoundValue = 0;
            string[] texts = SplitText(this.EssbaseMemberSelectorControlSearchTextBox.Text);
            // Items may not be bound yet; a null collection is searched as an empty one.
            foreach (CustomMemberItem item in this.Items ?? Enumerable.Empty<CustomMemberItem>())
            {
                // The empty parent path makes each root's own display text the first path segment;
                // the walk then recurses through every descendant.
                this.FindMatches(texts, item, string.Empty);
            }
            // The results text is formatted with the current position, which is 0 right after a
            // search, and the total match count.
            if (_linkedList.Count > 0)
            {
                this.EssbaseMemberSelectorControlSearchTextBox.ResultsText = string.Format(DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchFoundText, _searchFoundValue, _linkedList.Count);
            }
            else
            {
                this.EssbaseMemberSelectorControlSearchTextBox.ResultsText = Essbase.Properties.Resources.EssbaseMemberSelectorControlExecuteSearchCommandNotFoundText;
            }
        }
        
        private string[] SplitText(string str)
        {
            // Each match is either a double-quoted phrase or a run of characters that are neither
            // space nor quote, with an optional space on each side, plus empty matches. For abc
            // "net sales" x the trimmed matches are abc, "net sales" and x, empties are dropped
            // and the quotes stripped, giving the three terms abc, net sales and x.
            string rx = "((\"[^\"]*\")|( ?[^ \"]* ?))";
            MatchCollection matches = Regex.Matches(str, rx);
            List<string> list = new List<string>();
            foreach (Match m in matches)
            {
                string value = m.Value.Trim();
                if (!string.IsNullOrEmpty(value))
                {
                    // A trimmed value starting with a quote can only come from the quoted
                    // alternative, so it also ends with one and both are removed.
                    if (value[0] == '\"')
                    {
                        value = value.Substring(1, value.Length - 2);
                    }
                    list.Add(value);
                }
            }
            return list.ToArray();
        }

        private bool FindMatches(string[] searchText, CustomMemberItem item, string parentPath)
        {
            var tvi = item;
            // Every visited node first gets the dimmed no-match style; the branches near the end
            // overwrite it when this node or a descendant matches.
            tvi.SearchOpacity = 0.4;
            tvi.GlowSize = 0;
            tvi.GlowColor = Colors.Transparent;
            tvi.Fontstyle = FontStyles.Normal;

            // The path (separator) & the path of the current item
            var separator = "\\";
            // Segments use display text in the current ItemsDisplayType, so a node C under A and
            // then B gets the path A\B\C.
            string path = string.IsNullOrEmpty(parentPath) ? tvi.MemberInfo.GetDisplayText(this.ItemsDisplayType) : (parentPath + separator + tvi.MemberInfo.GetDisplayText(this.ItemsDisplayType));

            // Check if we have a match on the item (all the texts need to match)
            bool directMatch = true;
            foreach (string text in searchText)
            {
                // Every term must appear in the display text, compared case-insensitively through
                // ToUpper; with no terms (a query of only spaces) directMatch stays true and every
                // node matches.
                if (!tvi.MemberInfo.GetDisplayText(this.ItemsDisplayType).ToUpper().Contains(text.ToUpper()))
                {
                    directMatch = false;
                }
            }
            
            if (directMatch)
            {
                // Added before the children are walked, so a parent's path always precedes those
                // of its matching descendants in the list.
                this._linkedList.AddLast(path);
            }

            // Loop through the children
            bool childMatch = false;
            // All children are visited even after one matches, because each of them must be
            // restyled.
            foreach (CustomMemberItem child in tvi.Children)
            {
                if (this.FindMatches(searchText, child, path))
                {
                    childMatch = true;
                }
            }

            // Ancestor of a match only: full opacity, no glow; match with matching descendants:
            // silver glow and italic; match with none: gold glow; neither: stays dimmed at 0.4.
            if (!directMatch && childMatch)
            {
                tvi.SearchOpacity = 1.0;
                tvi.GlowSize = 0;
                tvi.GlowColor = Colors.Transparent;
                tvi.Fontstyle = FontStyles.Normal;
            }
            if (directMatch && childMatch)
            {
                tvi.SearchOpacity = 1.0;
                tvi.GlowSize = 10;
                tvi.GlowColor = Colors.Silver;
                tvi.Fontstyle = FontStyles.Italic;
            }
            if (directMatch && !childMatch)
            {
                tvi.SearchOpacity = 1.0;
                tvi.GlowSize = 10;
                tvi.GlowColor = Colors.Gold;
                tvi.Fontstyle = FontStyles.Normal;
            }
            // Tells the caller whether anything in this subtree matched, which decides the
            // parent's style.
            return directMatch || childMatch;
        }

        private bool CanExecuteClearCommand(object parameter)
        {
            return true;
        }

        private void ExecuteClearCommand(object parameter)
        {
            // With no Items bound, the search list, position and results text are left as they
            // are.
            if (this.Items == null)
            {
                return;
            }
            foreach (CustomMemberItem item in this.Items)
            {
                this.ClearOpacityOfCacheItem(item);
            }
            ClearSearchFoundValue();
        }

        private void ClearOpacityOfCacheItem(CustomMemberItem tn)
        {
            // Restores full opacity, no glow and normal font on this node and, recursively, its
            // whole subtree.
            tn.SearchOpacity = 1.0;
            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;
            tn.Fontstyle = FontStyles.Normal;
            foreach (CustomMemberItem item in tn.Children)
            {
                ClearOpacityOfCacheItem(item);
            }
        }

        private bool CanExecuteNavigateUpCommand(object parameter)
        {
            // Up needs a current match with one before it, so it stays disabled until at least the
            // second Down.
            return _linkedListNode!=null && _linkedListNode.Previous != null;
        }

        private void ExecuteNavigateUpCommand(object parameter)
        {
            // This decrement is overwritten straight away, because BringIntoViewAndSelectTheNode
            // recomputes the position from the list.
            _searchFoundValue--;
            _linkedListNode = _linkedListNode.Previous;
            this.BringIntoViewAndSelectTheNode();
        }

        private bool CanExecuteNavigateDownCommand(object parameter)
        {
            // With 3 matches, three Downs move the position to 1, 2 and 3, after which Down is
            // disabled and Up goes back to 2.
            return this._linkedList != null && this._linkedList.Count > 0 && this._searchFoundValue != this._linkedList.Count;
        }

        private void ExecuteNavigateDownCommand(object parameter)
        {
            // The first Down after a search has no cursor yet, so it starts at the first match.
            if (_linkedListNode == null)
            {
                _linkedListNode = _linkedList.First;
            }
            else
            {
                _linkedListNode = _linkedListNode.Next;
            }
            this.BringIntoViewAndSelectTheNode();
        }
        #endregion
        #region Helper Methods
        private void ExecuteSearch()
        {
            // An empty box clears highlights and results instead of searching.
            if (!string.IsNullOrEmpty(this.EssbaseMemberSelectorControlSearchTextBox.Text))
            {
                this.SearchCommand.Execute(null);
            }
            else
            {
                this.ClearCommand.Execute(null);
            }
        }
        
        private void ClearSearchFoundValue()
        {
            if (_linkedList != null)
            {
                _linkedList.Clear();
            }
            _linkedListNode = null;
            _searchFoundValue = 0;
            // Also empties the search box text itself, not only the results line.
            this.EssbaseMemberSelectorControlSearchTextBox.ResultsText = string.Empty;
            this.EssbaseMemberSelectorControlSearchTextBox.Text = string.Empty;
        }

        private void BringIntoViewAndSelectTheNode()
        {
            if (_linkedListNode != null)
            {
                // The position is the index of the first list entry equal to the cursor's path,
                // plus one; paths are compared as strings, so two matches with the same path
                // report the same position.
                _searchFoundValue = _linkedList.ToList().IndexOf(_linkedListNode.Value) + 1;
                this.EssbaseMemberSelectorControlSearchTextBox.ResultsText = string.Format(DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchFoundText, _searchFoundValue, _linkedList.Count);
                // The path is brought into view before GetItemByPath because a virtualized item
                // has no container until it is realized; the null check covers a path that still
                // did not resolve.
                this.EssbaseMemberSelectorControlTreeview.BringPathIntoView(_linkedListNode.Value);
                RadTreeViewItem rtvi = this.EssbaseMemberSelectorControlTreeview.GetItemByPath(_linkedListNode.Value);
                if (rtvi != null)
                {
                    rtvi.Focus();
                    rtvi.IsSelected = true;
                }
                // Marks this as navigation so that the next SelectionChanged keeps the dropdown
                // open, and then forces it open.
                this._isNavigateUpAndDownClick = true;
                this.EssbaseMemberSelectorControl_RadDropDownButton.IsOpen = true;
            }
        }
        
        private void EssbaseMemberSelectorControlTreeview_ItemClick(object sender, RadRoutedEventArgs e)
        {
            // A click on an item closes the dropdown regardless of the selection flags.
            this.EssbaseMemberSelectorControl_RadDropDownButton.IsOpen = false;
        }

        private void EssbaseMemberSelectorControl_RadDropDownButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            // The outside-click handler is attached to whichever of the two configuration views
            // encloses this control; the exact type comparison leaves out types derived from them.
            if (this.Parent.ParentOfType<EssbaseDataAdaptorConfigurationView>() != null && this.Parent.ParentOfType<EssbaseDataAdaptorConfigurationView>().GetType() == typeof(EssbaseDataAdaptorConfigurationView))
            {
                Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this.Parent.ParentOfType<EssbaseDataAdaptorConfigurationView>(), EssbaseMemberSelector_UserControl_PreviewMouseLeftButtonUp);
            }
            if (this.Parent.ParentOfType<EssbaseMultiAdaptorConfigurationView>() != null && this.Parent.ParentOfType<EssbaseMultiAdaptorConfigurationView>().GetType() == typeof(EssbaseMultiAdaptorConfigurationView))
            {
                Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this.Parent.ParentOfType<EssbaseMultiAdaptorConfigurationView>(), EssbaseMemberSelector_UserControl_PreviewMouseLeftButtonUp);
            }
            // Focus goes to the search box so that typing starts a search at once.
            Keyboard.Focus(this.EssbaseMemberSelectorControlSearchTextBox);
        }

        private void EssbaseMemberSelector_UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A vertical scroll since the last check suppresses this one close.
            if (!this._isInScrollingMode)
            {
                // Taken together, the two branches close the dropdown for every source except the
                // user control itself; the first test looks for the control's name in the source's
                // ToString output.
                bool isSourceInControl = e.Source.ToString().Contains("EssbaseMemberSelectorControl");
                if (!isSourceInControl)
                {
                    this.EssbaseMemberSelectorControl_RadDropDownButton.IsOpen = false;
                }
                else if (isSourceInControl && e.Source != this.EssbaseMemberSelector_UserControl)
                {
                    this.EssbaseMemberSelectorControl_RadDropDownButton.IsOpen = false;
                }
            }
            // Reset on every call, so one scroll suppresses at most one close.
            _isInScrollingMode = false;
        }

        private void EssbaseMemberSelectorControl_RadDropDownButton_DropDownClosed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes the handlers added in DropDownOpened, using the same ancestor lookups
                // and type checks.
                if (this.Parent.ParentOfType<EssbaseDataAdaptorConfigurationView>() != null && this.Parent.ParentOfType<EssbaseDataAdaptorConfigurationView>().GetType() == typeof(EssbaseDataAdaptorConfigurationView))
                {
                    Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this.Parent.ParentOfType<EssbaseDataAdaptorConfigurationView>(), EssbaseMemberSelector_UserControl_PreviewMouseLeftButtonUp);
                }
                if (this.Parent.ParentOfType<EssbaseMultiAdaptorConfigurationView>() != null && this.Parent.ParentOfType<EssbaseMultiAdaptorConfigurationView>().GetType() == typeof(EssbaseMultiAdaptorConfigurationView))
                {
                    Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this.Parent.ParentOfType<EssbaseMultiAdaptorConfigurationView>(), EssbaseMemberSelector_UserControl_PreviewMouseLeftButtonUp);
                }
            }
            catch
            {
                // Do nothing as the dropdown seems to be throwing a handled exception on the dropdownclosed event because this.Parent.ParentOfType<EssbaseDataAdaptorConfigurationView>() is null - it seems to have been deregistered already by the time the dropdown close is fired.
            }
        }
        
        private void Button_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.ViewModel!=null)
            {
                // Clearing the selection also asks the row view model, when present, to reset to
                // its mapped value.
                this.ViewModel.ResetToMappedValue = true;
            }
            // Goes through the CLR setter, so the backing field is cleared as well.
            this.SelectedItem = null;
            this.EssbaseMemberSelectorControl_RadDropDownButton.IsOpen = false;
        }

        private void EssbaseMemberSelectorControl_RadDropDownButton_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only vertical scrolling counts; a purely horizontal change leaves the flag alone.
            if (e.VerticalChange != 0)
            {
                _isInScrollingMode = true;
            }
        }
#endregion

        private void Rb_Name_Checked(object sender, RoutedEventArgs e)
        {
            // Switching the display mode changes each node's display text, which the stored paths
            // and highlights were built from, so the search is cleared.
            ClearCommand.Execute(null);
        }

        private void Rb_NameAndDescription_Checked(object sender, RoutedEventArgs e)
        {
            // Cleared for the same reason as the name-only option: the stored paths depend on the
            // display text.
            ClearCommand.Execute(null);
        }
    }
}
