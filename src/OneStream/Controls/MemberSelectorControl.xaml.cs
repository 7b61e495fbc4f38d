/*
 * Provides a drop-down member picker with a tree of MemberViewModel items and a search box. Search
 * splits the typed text into terms, walks the whole Items tree, dims or highlights each node, and
 * collects the backslash-joined display paths of the matching nodes in tree order. The up and down
 * commands step through that list, bring the current path into view, select it, and show "n of
 * count" in the search box. The drop-down closes on a user selection, a click on a tree item, or a
 * mouse press outside the hosting view. The flags _executeInitial, _isNavigateUpAndDownClick and
 * _isInScrollingMode keep it open for the initial selection, for navigation, and for the first
 * press after scrolling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.Properties;
using OneStream.Models;
using OneStream.MultiDataAdaptorConfiguration;
using OneStream.SingleDataAdaptorConfiguration;
using OneStream.SetPovDefaults;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using GalveRia.UIControls;
using ICommand = System.Windows.Input.ICommand;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;
using LinkedList = System.Collections.Generic.LinkedList<string>;

namespace OneStream.Controls
{
    internal partial class MemberSelectorControl
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(MultiAdaptorConfigurationRowViewModel), typeof(MemberSelectorControl));
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(IReadOnlyList<MemberViewModel>), typeof(MemberSelectorControl));
        /// <summary>
        /// Items are shown with name and description unless the binding sets another display type.
        /// </summary>
        public static readonly DependencyProperty ItemsDisplayTypeProperty = DependencyProperty.Register("ItemsDisplayType", typeof(MemberSelectorDisplayItemType), typeof(MemberSelectorControl), new PropertyMetadata(MemberSelectorDisplayItemType.ShowNameAndDescription));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(MemberSelectorControl));
        public static readonly DependencyProperty NavigateUpProperty = DependencyProperty.Register("NavigateUpCommand", typeof(Command), typeof(MemberSelectorControl));
        public static readonly DependencyProperty NavigateDownProperty = DependencyProperty.Register("NavigateDownCommand", typeof(Command), typeof(MemberSelectorControl));

        /// <summary>
        /// True until the first SelectionChanged, so the selection set while the control first
        /// loads does not close the drop-down.
        /// </summary>
        private bool _executeInitial;
        /// <summary>
        /// Set by navigation so that the selection change it causes does not close the drop-down;
        /// it is reset by the next SelectionChanged.
        /// </summary>
        private bool _isNavigateUpAndDownClick;

        /// <summary>
        /// Display paths of matching nodes, in depth-first pre-order, filled by FindMatches during
        /// a search.
        /// </summary>
        private LinkedList _linkedList;
        /// <summary>
        /// Current match; null until the first navigate-down after a search.
        /// </summary>
        private LinkedListNode<string> _linkedListNode;
        /// <summary>
        /// One-based position of the current match; 0 means no match is selected yet.
        /// </summary>
        private int _searchFoundValue;
        /// <summary>
        /// Set when the drop-down scrolls vertically, so the next outside press does not close it.
        /// </summary>
        private bool _isInScrollingMode;

        /// <summary>
        /// A new GUID string for each control instance.
        /// </summary>
        public string UniqueId { get; } = Guid.NewGuid().ToString();

        public MemberSelectorControl()
        {
            InitializeComponent();

            _executeInitial = true;

            TreeViewPanel.SetVirtualizationMode(TreeView, VirtualizationMode.Standard);

            // Both Can methods return true, so search and clear are always enabled.
            SearchCommand = new DelegateCommand(ExecuteSearchCommand, CanExecuteSearchCommand);
            ClearCommand = new DelegateCommand(ExecuteClearCommand, CanExecuteClearCommand);
            NavigateUpCommand = new DelegateCommand(ExecuteNavigateUpCommand, CanExecuteNavigateUpCommand);
            NavigateDownCommand = new DelegateCommand(ExecuteNavigateDownCommand, CanExecuteNavigateDownCommand);
        }

        public MultiAdaptorConfigurationRowViewModel ViewModel
        {
            get { return (MultiAdaptorConfigurationRowViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public IReadOnlyList<MemberViewModel> Items
        {
            get { return (IReadOnlyList<MemberViewModel>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public MemberSelectorDisplayItemType ItemsDisplayType
        {
            get { return (MemberSelectorDisplayItemType)GetValue(ItemsDisplayTypeProperty); }
            set { SetValue(ItemsDisplayTypeProperty, value); }
        }


        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public Command NavigateUpCommand
        {
            get { return (Command)GetValue(NavigateUpProperty); }
            set { SetValue(NavigateUpProperty, value); }
        }

        public Command NavigateDownCommand
        {
            get { return (Command)GetValue(NavigateDownProperty); }
            set { SetValue(NavigateDownProperty, value); }
        }

        public ICommand ClearCommand { get; set; }

        public ICommand SearchCommand { get; set; }

        /// <summary>
        /// Selects all text of the sending TextBox.
        /// </summary>
        private void SelectAddress(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox textBox)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// On the first click into an unfocused TextBox, the click is swallowed and only focus is
        /// given, so the caret is not placed and a select-all on focus is not undone. Later clicks
        /// pass through normally.
        /// </summary>
        private void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox textBox && !textBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                textBox.Focus();
            }
        }

        private void OnSearchTextBoxSearch(object sender, RoutedEventArgs e)
        {
            ExecuteSearch();
        }

        private void OnSearchTextBoxClear(object sender, RoutedEventArgs e)
        {
            ClearCommand.Execute(null);
        }

        /// <summary>
        /// Closes the drop-down on a selection made by the user, but not on the first selection
        /// change or on one caused by navigation. Both flags are cleared afterwards.
        /// </summary>
        private void OnTreeViewSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!_executeInitial && !_isNavigateUpAndDownClick)
            {
                MemberSelectorControl_RadDropDownButton.IsOpen = false;
            }

            _executeInitial = false;
            _isNavigateUpAndDownClick = false;
        }

        /// <summary>
        /// Search runs on every keystroke; emptied text clears all highlighting instead.
        /// </summary>
        private void OnSearchTextBoxTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            ExecuteSearch();
        }

        private void OnTreeViewLoaded(object sender, RoutedEventArgs e)
        {
            // The tree width is fixed at 330 when it loads.
            TreeView.Width = 330;
        }

        /// <summary>
        /// Changing any radio option clears the search text, the results and all highlighting.
        /// </summary>
        private void OnRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            ClearCommand.Execute(null);
        }

        private bool CanExecuteSearchCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// A new search always starts from no current match, so the first navigate-down goes to the
        /// first path.
        /// </summary>
        private void ExecuteSearchCommand(object parameter)
        {
            _linkedList = new LinkedList();
            _linkedListNode = null;
            _searchFoundValue = 0;

            var searchList = SplitText(SearchTextBox.Text);

            // A null Items is treated as an empty list, giving the not-found text.
            foreach (var item in Items ?? Enumerable.Empty<MemberViewModel>())
            {
                FindMatches(searchList, item, string.Empty);
            }

            // With 3 matches this formats the found text with 0 and 3, since no match is selected
            // until navigation.
            SearchTextBox.ResultsText = _linkedList.Count > 0 ? string.Format(DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchFoundText, _searchFoundValue, _linkedList.Count) : DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchNotFoundText;
        }

        /// <summary>
        /// Splits the text into search terms: a double-quoted phrase is one term, and any other
        /// text splits at spaces. For example, foo "bar baz" qux gives foo, bar baz and qux. Empty
        /// regex matches are skipped after trimming, and a bare pair of quotes gives an empty term,
        /// which every display text contains.
        /// </summary>
        private string[] SplitText(string str)
        {
            const string pattern = @"((""[^""]*"")|( ?[^ ""]* ?))";

            var list = new List<string>();

            foreach (Match match in Regex.Matches(str, pattern))
            {
                var t = match.Value.Trim();

                if (string.IsNullOrEmpty(t))
                {
                    continue;
                }

                if (t[0] == '"')
                {
                    // Removes the surrounding quotes, which only the quoted alternative of the
                    // pattern can produce.
                    t = t.Substring(1, t.Length - 2);
                }

                list.Add(t);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns true when this node or any descendant matches. A node matches only when every
        /// term appears in its DisplayText, compared in upper case. Nodes that neither match nor
        /// have a matching descendant keep the dimmed state set first.
        /// </summary>
        private bool FindMatches(string[] searchText, MemberViewModel item, string parentPath)
        {
            // первоначально и выбранной, и любой дочерний элемент становится просветленным
            var mvm = item;

            mvm.SearchOpacity = 0.4;
            mvm.GlowSize = 0;
            mvm.GlowColor = Colors.Transparent;
            mvm.FontStyle = FontStyles.Normal;

            // Paths join display texts with a backslash; the same strings are later given to
            // BringPathIntoView and GetItemByPath.
            var delimiter = "\\";
            var path = string.IsNullOrEmpty(parentPath) ? mvm.DisplayText : parentPath + delimiter + mvm.DisplayText;

            // ищем текст в текущей строке
            bool textFound = true;

            foreach (var text in searchText)
            {
                if (mvm.DisplayText.ToUpper().Contains(text.ToUpper()) == false)
                {
                    textFound = false;
                }
            }

            if (textFound)
            {
                // The node's path is added before its children are visited, so the list follows
                // the top-to-bottom order of the tree.
                _linkedList.AddLast(path);
            }

            // рекурсивно ищем текст в дочерних строках, чтобы они не затемнились
            bool childrenFound = false;

            // Every child is visited even after a match is found, so each node gets its visual
            // state reset and all matches are recorded.
            foreach (var child in mvm.Children)
            {
                if (FindMatches(searchText, child, path))
                {
                    childrenFound = true;
                }
            }

            // устанавливаем желаемую непрозрачность: 1 - полная, 0.4 - затемненная
            if ((textFound == false) & (childrenFound == true))
            {
                mvm.SearchOpacity = 1;
                mvm.GlowSize = 0;
                mvm.GlowColor = Colors.Transparent;
                mvm.FontStyle = FontStyles.Normal;
            }
            else if ((textFound == true) & (childrenFound == true))
            {
                // A node that matches itself and also has matching descendants gets a silver glow
                // and italic text.
                mvm.SearchOpacity = 1;
                mvm.GlowSize = 10;
                mvm.GlowColor = Colors.Silver;
                mvm.FontStyle = FontStyles.Italic;
            }
            else if (textFound == true)
            {
                // A node that matches while none of its descendants do gets a gold glow.
                mvm.SearchOpacity = 1;
                mvm.GlowSize = 10;
                mvm.GlowColor = Colors.Gold;
                mvm.FontStyle = FontStyles.Normal;
            }

            return childrenFound | textFound;
        }

        private bool CanExecuteClearCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Restores full opacity and no glow on every node, then empties the match list, counter
        /// and search text. Nothing happens while Items is null.
        /// </summary>
        private void ExecuteClearCommand(object parameter)
        {
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    ClearOpacityOfCacheItem(item);
                }

                ClearSearchFoundValue();
            }
        }

        private void ClearOpacityOfCacheItem(MemberViewModel tn)
        {
            tn.SearchOpacity = 1;

            tn.GlowSize = 0;
            tn.GlowColor = Colors.Transparent;
            tn.FontStyle = FontStyles.Normal;

            foreach (var child in tn.Children)
            {
                ClearOpacityOfCacheItem(child);
            }
        }

        private bool CanExecuteNavigateUpCommand(object parameter)
        {
            // Up is enabled only when a current match exists and has a predecessor, so it is
            // disabled before the first navigate-down and on the first match.
            return _linkedListNode?.Previous != null;
        }

        private void ExecuteNavigateUpCommand(object parameter)
        {
            // The counter is also recomputed in BringIntoViewAndSelectTheNode from the new node's
            // position.
            _searchFoundValue--;
            _linkedListNode = _linkedListNode.Previous;
            BringIntoViewAndSelectTheNode();
        }

        private bool CanExecuteNavigateDownCommand(object parameter)
        {
            // Down is disabled on the last match, for example when the counter is 3 of 3. Before
            // navigation the counter is 0, so down is enabled whenever a match exists.
            return _linkedList != null && _linkedList.Count > 0 && _searchFoundValue != _linkedList.Count;
        }

        private void ExecuteNavigateDownCommand(object parameter)
        {
            // The first step after a search goes to the first path; later steps go to the next
            // one.
            _linkedListNode = _linkedListNode == null ? _linkedList.First : _linkedListNode.Next;
            BringIntoViewAndSelectTheNode();
        }

        private void ExecuteSearch()
        {
            if (!string.IsNullOrEmpty(SearchTextBox.Text))
            {
                SearchCommand.Execute(null);
            }
            else
            {
                ClearCommand.Execute(null);
            }
        }

        private void ClearSearchFoundValue()
        {
            _linkedList?.Clear();

            _linkedListNode = null;
            _searchFoundValue = 0;

            SearchTextBox.ResultsText = string.Empty;
            SearchTextBox.Text = string.Empty;
        }

        private void BringIntoViewAndSelectTheNode()
        {
            if (_linkedListNode == null)
            {
                return;
            }

            // Converts the node back to a one-based position for the "n of count" text.
            _searchFoundValue = _linkedList.ToList().IndexOf(_linkedListNode.Value) + 1;

            SearchTextBox.ResultsText = string.Format(DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchFoundText, _searchFoundValue, _linkedList.Count);

            // The path is brought into view first so its container can exist. If GetItemByPath
            // still returns null, the counter and text update but nothing is selected.
            TreeView.BringPathIntoView(_linkedListNode.Value);
            var tn = TreeView.GetItemByPath(_linkedListNode.Value);
            if (tn != null)
            {
                tn.Focus();
                tn.IsSelected = true;
            }

            // IsOpen is set back to true after selecting, and the flag makes the next
            // SelectionChanged leave the drop-down open.
            _isNavigateUpAndDownClick = true;
            MemberSelectorControl_RadDropDownButton.IsOpen = true;
        }

        private void OnTreeViewItemClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            MemberSelectorControl_RadDropDownButton.IsOpen = false;
        }

        /// <summary>
        /// While the drop-down is open, a press outside is watched on whichever supported view
        /// hosts this control. The exact type check leaves out views derived from
        /// MultiAdaptorConfigurationView. Keyboard focus then goes to the search box so typing
        /// starts a search.
        /// </summary>
        private void OnRadDropDownButtonOpened(object sender, RoutedEventArgs e)
        {
            if (Parent.ParentOfType<SingleDataAdaptorConfigurationView>() != null)
            {
                Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<SingleDataAdaptorConfigurationView>(), OnPreviewMouseLeftButtonUp);
            }

            if (Parent.ParentOfType<SetPOVDefaultsView>() != null)
            {
                Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<SetPOVDefaultsView>(), OnPreviewMouseLeftButtonUp);
            }

            var multiAdaptorConfigurationView = Parent.ParentOfType<MultiAdaptorConfigurationView>();
            if (multiAdaptorConfigurationView != null && multiAdaptorConfigurationView.GetType() == typeof(MultiAdaptorConfigurationView))
            {
                Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<MultiAdaptorConfigurationView>(), OnPreviewMouseLeftButtonUp);
            }

            Keyboard.Focus(SearchTextBox);
        }

        /// <summary>
        /// Closes the drop-down unless the press source is MemberSelector_UserControl, and skips
        /// closing once after a scroll. The scroll flag is cleared on every press.
        /// </summary>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isInScrollingMode == false)
            {
                if (!(e.Source is MemberSelectorControl) || e.Source != MemberSelector_UserControl)
                {
                    MemberSelectorControl_RadDropDownButton.IsOpen = false;
                }
            }

            _isInScrollingMode = false;
        }

        /// <summary>
        /// Removes the handlers added in OnRadDropDownButtonOpened from the same views; any
        /// exception while removing is ignored, so closing never throws.
        /// </summary>
        private void OnRadDropDownButtonClosed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Parent.ParentOfType<SingleDataAdaptorConfigurationView>() != null)
                {
                    Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<SingleDataAdaptorConfigurationView>(), OnPreviewMouseLeftButtonUp);
                }

                if (Parent.ParentOfType<SetPOVDefaultsView>() != null)
                {
                    Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<SetPOVDefaultsView>(), OnPreviewMouseLeftButtonUp);
                }

                var multiAdaptorConfigurationView = Parent.ParentOfType<MultiAdaptorConfigurationView>();
                if (multiAdaptorConfigurationView != null && multiAdaptorConfigurationView.GetType() == typeof(MultiAdaptorConfigurationView))
                {
                    Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<MultiAdaptorConfigurationView>(), OnPreviewMouseLeftButtonUp);
                }
            }
            catch
            {
                // Ignore
            }
        }

        /// <summary>
        /// The clear button asks the row view model to reset to its mapped value, clears the
        /// selection and closes the drop-down. The reset is skipped when no ViewModel is bound.
        /// </summary>
        private void OnClearButtonPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.ResetToMappedValue = true;
            }

            SelectedItem = null;
            MemberSelectorControl_RadDropDownButton.IsOpen = false;
        }

        private void OnRadDropDownButtonScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            // Only vertical scrolling sets the flag; horizontal scrolling does not.
            if (e.VerticalChange != 0)
            {
                _isInScrollingMode = true;
            }
        }
    }
}
