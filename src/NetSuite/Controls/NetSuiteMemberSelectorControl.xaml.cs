/*
 * Code-behind for a drop-down member picker that shows a tree of INetSuiteCacheItem nodes with a
 * search box. Typing or searching goes through ExecuteSearch, which either runs the search or
 * clears it. A search walks the tree recursively, restyles every node, and collects the
 * backslash-joined display paths of matching nodes into a linked list. The navigate up/down
 * commands move a cursor over that list, reveal and select the node at each path, and keep the
 * drop-down open. While the drop-down is open, a mouse-down-outside handler on the hosting
 * configuration view closes it, except right after a vertical scroll.
 */
using NetSuite.Helpers;
using NetSuite.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.ViewModelInfrastructure;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;
using VirtualizationMode = Telerik.Windows.Controls.TreeView.VirtualizationMode;

namespace NetSuite.Controls
{
	/// <summary>
	/// Interaction logic for NetSuiteMemberSelectorControl.xaml
	/// </summary>
	internal partial class NetSuiteMemberSelectorControl
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(MultiAdaptorConfigurationRowViewModel), typeof(NetSuiteMemberSelectorControl));

		public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(IEnumerable<object>), typeof(NetSuiteMemberSelectorControl));

		public static readonly DependencyProperty ItemsDisplayTypeProperty = DependencyProperty.Register("ItemsDisplayType", typeof(MemberSelectorDisplayItemType), typeof(NetSuiteMemberSelectorControl),
																																	   new PropertyMetadata(MemberSelectorDisplayItemType.ShowNameAndDescription));

		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object),
																											 typeof(NetSuiteMemberSelectorControl));

		public static readonly DependencyProperty NavigateUpProperty = DependencyProperty.Register("NavigateUpCommand", typeof(Command), typeof(NetSuiteMemberSelectorControl));
		public static readonly DependencyProperty NavigateDownProperty = DependencyProperty.Register("NavigateDownCommand", typeof(Command), typeof(NetSuiteMemberSelectorControl));

		/// <summary>
		/// True from construction until the first SelectionChanged, so that first selection change
		/// does not close the drop-down.
		/// </summary>
		private bool _executeInitial;
		/// <summary>
		/// Set by BringIntoViewAndSelectTheNode. It is read and cleared by the next
		/// SelectionChanged, which then leaves the drop-down open.
		/// </summary>
		private bool _isNavigateUpAndDownClick;
		/// <summary>
		/// Display paths of matching nodes, rebuilt on every search. Each parent comes before its
		/// descendants because FindMatches adds a node before it recurses.
		/// </summary>
		private LinkedList<string> _linkedList;
		/// <summary>
		/// Current navigation cursor. Null means no match has been visited yet, so the first
		/// NavigateDown starts at the list's first node.
		/// </summary>
		private LinkedListNode<string> _linkedListNode;
		/// <summary>
		/// 1-based position of the cursor shown in the results text; 0 right after a search.
		/// </summary>
		private int _searchFoundValue;
		/// <summary>
		/// Set when the drop-down content scrolls vertically. The next outside mouse-down then
		/// skips closing once and resets this flag.
		/// </summary>
		private bool _isInScrollingMode;

		public NetSuiteMemberSelectorControl()
		{
			InitializeComponent();
			_executeInitial = true;
			TreeViewPanel.SetVirtualizationMode(NetSuiteMemberSelectorControlTreeview, VirtualizationMode.None);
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

		public IEnumerable<object> Items
		{
			get { return (IEnumerable<object>)GetValue(ItemsProperty); }
			set
			{
				SetValue(ItemsProperty, value);
			}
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

		private void SelectAddress(object sender, RoutedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			tb?.SelectAll();
		}

		/// <summary>
		/// On the first click into an unfocused box, the click is swallowed and the box is focused
		/// instead, so the caret placement does not undo SelectAddress's select-all.
		/// </summary>
		private void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb != null && !tb.IsKeyboardFocusWithin)
			{
				e.Handled = true;
				tb.Focus();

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

		/// <summary>
		/// Closes the drop-down when the user picks a node, but not on the first selection change
		/// after construction or one that follows navigation.
		/// </summary>
		private void RadTreeView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!_executeInitial && !_isNavigateUpAndDownClick)
				NetSuiteMemberSelectorControl_RadDropDownButton.IsOpen = false;

			_executeInitial = false;
			_isNavigateUpAndDownClick = false;
		}

		private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			ExecuteSearch();
		}

		private void NetSuiteMemberSelectorControlTreeview_Loaded(object sender, RoutedEventArgs e)
		{
			NetSuiteMemberSelectorControlTreeview.Width = 330;
		}

		/// <summary>
		/// Switching display mode drops the current search, including the search text, when Items
		/// is set.
		/// </summary>
		private void Rb_Name_Checked(object sender, RoutedEventArgs e)
		{
			ClearCommand.Execute(null);
		}

		private void Rb_NameAndDescription_Checked(object sender, RoutedEventArgs e)
		{
			ClearCommand.Execute(null);
		}

		#region search methods

		#region search command

		private bool CanExecuteSearchCommand(object parameter)
		{
			return true;
		}

		/// <summary>
		/// Resets the match list, cursor and counter before searching. The results text is then
		/// formatted with a position of 0 and the match count, or a not-found text when nothing
		/// matched.
		/// </summary>
		private void ExecuteSearchCommand(object parameter)
		{
			_linkedList = new LinkedList<string>();
			_linkedListNode = null;
			_searchFoundValue = 0;
			string[] texts = SplitText(NetSuiteMemberSelectorControlSearchTextBox.Text);
			// Every item is cast to INetSuiteCacheItem; Items must hold only that type, and may
			// still be unset before the members load.
			foreach (INetSuiteCacheItem item in Items ?? Enumerable.Empty<object>())
				FindMatches(texts, item, string.Empty);

			NetSuiteMemberSelectorControlSearchTextBox.ResultsText = _linkedList.Count > 0
				? string.Format(DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchFoundText, _searchFoundValue, _linkedList.Count)
				: NetSuite.Properties.Resources.NetSuiteMemberSelectorControlExecuteSearchCommandNotFoundText;
		}

		/// <summary>
		/// Splits the query into terms: quoted phrases stay whole and lose their quotes, other text
		/// splits on spaces, and empty pieces are dropped. Example: net "sales order" 10 gives net,
		/// sales order and 10.
		/// </summary>
		private string[] SplitText(string str)
		{
			var matches = Regex.Matches(str, "((\"[^\"]*\")|( ?[^ \"]* ?))");
			List<string> list = new List<string>();
			foreach (var m in matches)
			{
				var value = ((Match)m).Value.Trim();
				if (!string.IsNullOrEmpty(value))
				{
					// A token that starts with a quote was matched by the quoted alternative, so
					// its first and last characters are both quotes.
					if (value[0] == '"') value = value.Substring(1, value.Length - 2);
					list.Add(value);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Returns true when this node or any descendant matched. The node is first dimmed to 0.4
		/// opacity. It stays dimmed only if neither it nor any descendant matched; an ancestor of a
		/// match returns to full opacity, a match with matching descendants gets a silver glow and
		/// italics, and any other match gets a gold glow.
		/// </summary>
		private bool FindMatches(string[] searchText, INetSuiteCacheItem item, string parentPath)
		{
			var i = item;
			i.SearchOpacity = 0.4;
			i.GlowSize = 0;
			i.GlowColor = Colors.Transparent;
			i.Fontstyle = FontStyles.Normal;
			const string splitter = @"\";
			var newPath = string.IsNullOrEmpty(parentPath) ? i.DisplayText : parentPath + splitter + i.DisplayText;
			bool thisMatched = true;
			// A node matches only if its DisplayText contains every term, compared in upper case.
			// An empty term list (text of only spaces) matches every node.
			foreach (string text in searchText)
			{
				if (i.DisplayText.ToUpper().Contains(text.ToUpper())) continue;
				thisMatched = false;
			}
			// The path is added before the children are visited, so the list follows the tree's
			// top-to-bottom order.
			if (thisMatched)
				_linkedList.AddLast(newPath);
			bool childMatched = false;
			// Every child is visited even after a match, so every node in the tree gets restyled.
			foreach (var tn in i.Children)
			{
				if (FindMatches(searchText, tn, newPath))
					childMatched = true;
			}
			if (!thisMatched & childMatched)
			{
				i.SearchOpacity = 1;
				i.GlowSize = 0;
				i.GlowColor = Colors.Transparent;
				i.Fontstyle = FontStyles.Normal;
			}
			else if (thisMatched & childMatched)
			{
				i.SearchOpacity = 1;
				i.GlowSize = 10;
				i.GlowColor = Colors.Silver;
				i.Fontstyle = FontStyles.Italic;
			}
			else if (thisMatched)
			{
				i.SearchOpacity = 1;
				i.GlowSize = 10;
				i.GlowColor = Colors.Gold;
				i.Fontstyle = FontStyles.Normal;
			}
			return childMatched | thisMatched;
		}

		#endregion

		#region clear command

		private bool CanExecuteClearCommand(object parameter)
		{
			return true;
		}

		/// <summary>
		/// Restores full opacity and removes the glow on every node recursively, then empties the
		/// match list, counter, results text and search text. Nothing is reset while Items is null.
		/// </summary>
		private void ExecuteClearCommand(object parameter)
		{
			if (this.Items != null)
			{
				this.Items.ToList().ForEach(item =>
				{
					ClearOpacityOfCacheItem((INetSuiteCacheItem)item);
				});
				ClearSearchFoundValue();
			}
		}

		private void ClearOpacityOfCacheItem(INetSuiteCacheItem tn)
		{
			tn.SearchOpacity = 1;
			tn.GlowSize = 0;
			tn.GlowColor = Colors.Transparent;
			tn.Fontstyle = FontStyles.Normal;
			foreach (var item in tn.Children)
			{
				ClearOpacityOfCacheItem(item);
			}
		}

		#endregion

		#region navigate up

		private bool CanExecuteNavigateUpCommand(object parameter)
		{
			// Up is allowed only when the cursor sits on a node that has a predecessor.
			return _linkedListNode != null && _linkedListNode.Previous != null;
		}

		private void ExecuteNavigateUpCommand(object parameter)
		{
			--_searchFoundValue;
			_linkedListNode = _linkedListNode.Previous;
			BringIntoViewAndSelectTheNode();
		}

		#endregion

		#region navigate down

		private bool CanExecuteNavigateDownCommand(object parameter)
		{
			// Down stays enabled until the counter equals the match count. With 3 matches the
			// counter goes 0, 1, 2, 3 and then Down is disabled.
			return _linkedList != null && _linkedList.Count > 0 && !(_searchFoundValue == _linkedList.Count);
		}

		private void ExecuteNavigateDownCommand(object parameter)
		{
			// The first press lands on the first match; later presses step forward.
			_linkedListNode = _linkedListNode == null ? _linkedList.First : _linkedListNode.Next;
			BringIntoViewAndSelectTheNode();
		}

		#endregion

		private void ExecuteSearch()
		{
			if (!string.IsNullOrEmpty(NetSuiteMemberSelectorControlSearchTextBox.Text))
				SearchCommand.Execute(null);
			else
				ClearCommand.Execute(null);
		}

		private void ClearSearchFoundValue()
		{
			_linkedList?.Clear();
			_linkedListNode = null;
			_searchFoundValue = 0;
			NetSuiteMemberSelectorControlSearchTextBox.ResultsText = string.Empty;
			NetSuiteMemberSelectorControlSearchTextBox.Text = string.Empty;
		}

		private void BringIntoViewAndSelectTheNode()
		{
			if (_linkedListNode != null)
			{
				// The position is recomputed from the cursor's value, so the decrement in
				// NavigateUp is overwritten here.
				_searchFoundValue = _linkedList.ToList().IndexOf(_linkedListNode.Value) + 1;
				NetSuiteMemberSelectorControlSearchTextBox.ResultsText = string.Format(DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchFoundText,
					_searchFoundValue, _linkedList.Count);

				// The path built in FindMatches is handed to the tree to expand, locate and select
				// the item; if no item is found, selection is skipped.
				NetSuiteMemberSelectorControlTreeview.BringPathIntoView(_linkedListNode.Value);
				RadTreeViewItem item = NetSuiteMemberSelectorControlTreeview.GetItemByPath(_linkedListNode.Value);
				if (item != null)
				{
					item.Focus();
					item.IsSelected = true;
				}
				_isNavigateUpAndDownClick = true;
				// The drop-down is forced open after selection so the user can keep stepping
				// through matches.
				NetSuiteMemberSelectorControl_RadDropDownButton.IsOpen = true;
			}
		}
		#endregion

		private void NetSuiteMemberSelectorControlTreeview_ItemClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
		{
			NetSuiteMemberSelectorControl_RadDropDownButton.IsOpen = false;
		}

		/// <summary>
		/// Registers the outside-click handler on whichever enclosing configuration view exists,
		/// single- or multi-adaptor. The GetType checks accept only the exact types. The search box
		/// then gets keyboard focus.
		/// </summary>
		private void NetSuiteMemberSelectorControl_RadDropDownButton_DropDownOpened(object sender, RoutedEventArgs e)
		{
			if (Parent.ParentOfType<NetSuiteDataAdaptorConfigurationView>() != null && Parent.ParentOfType<NetSuiteDataAdaptorConfigurationView>().GetType() == typeof(NetSuiteDataAdaptorConfigurationView))
				Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<NetSuiteDataAdaptorConfigurationView>(), NetSuiteMemberSelector_UserControl_PreviewMouseLeftButtonUp);
			if (Parent.ParentOfType<NetSuiteMultiAdaptorConfigurationView>() != null && Parent.ParentOfType<NetSuiteMultiAdaptorConfigurationView>().GetType() == typeof(NetSuiteMultiAdaptorConfigurationView))
				Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<NetSuiteMultiAdaptorConfigurationView>(), NetSuiteMemberSelector_UserControl_PreviewMouseLeftButtonUp);
			Keyboard.Focus(NetSuiteMemberSelectorControlSearchTextBox);
		}

		/// <summary>
		/// Closes the drop-down when the click source's string form lacks
		/// "NetSuiteMemberSelectorControl", or when the source is some element other than the user
		/// control itself. Both checks are skipped once right after a scroll.
		/// </summary>
		private void NetSuiteMemberSelector_UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!_isInScrollingMode)
			{
				if (!e.Source.ToString().Contains("NetSuiteMemberSelectorControl"))
					NetSuiteMemberSelectorControl_RadDropDownButton.IsOpen = false;
				else if (e.Source != NetSuiteMemberSelector_UserControl)
					NetSuiteMemberSelectorControl_RadDropDownButton.IsOpen = false;
			}
			_isInScrollingMode = false;
		}

		/// <summary>
		/// Removes the handlers added when the drop-down opened; any exception during lookup or
		/// removal is swallowed.
		/// </summary>
		private void NetSuiteMemberSelectorControl_RadDropDownButton_DropDownClosed(object sender, RoutedEventArgs e)
		{
			try
			{
				if (Parent.ParentOfType<NetSuiteDataAdaptorConfigurationView>() != null && Parent.ParentOfType<NetSuiteDataAdaptorConfigurationView>().GetType() == typeof(NetSuiteDataAdaptorConfigurationView))
					Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<NetSuiteDataAdaptorConfigurationView>(), NetSuiteMemberSelector_UserControl_PreviewMouseLeftButtonUp);
				if (Parent.ParentOfType<NetSuiteMultiAdaptorConfigurationView>() != null && Parent.ParentOfType<NetSuiteMultiAdaptorConfigurationView>().GetType() == typeof(NetSuiteMultiAdaptorConfigurationView))
					Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(Parent.ParentOfType<NetSuiteMultiAdaptorConfigurationView>(), NetSuiteMemberSelector_UserControl_PreviewMouseLeftButtonUp);
			}
			catch
			{ }

		}

		/// <summary>
		/// Clears the selection, flags the row view model to reset to its mapped value when
		/// present, and closes the drop-down.
		/// </summary>
		private void Button_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (ViewModel != null)
				ViewModel.ResetToMappedValue = true;
			SelectedItem = null;
			NetSuiteMemberSelectorControl_RadDropDownButton.IsOpen = false;
		}

		private void NetSuiteMemberSelectorControl_RadDropDownButton_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (e.VerticalChange != 0)
				_isInScrollingMode = true;
		}

	}
}
