/*
 * Drop-down member picker over a tree of IHFMCacheItem nodes, with a search box that highlights
 * matches and steps through them. A search walks every item depth-first, restyles each node by
 * whether it or a descendant matches, and records each match's backslash-joined display path in a
 * linked list. NavigateUp and NavigateDown move a cursor over that list, keep a one-based counter
 * in the results text, and select the node through the tree's path lookup. While the drop-down is
 * open, a mouse-down handler on the hosting view closes it on outside clicks, except just after a
 * scroll.
 */
namespace HFM.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using Telerik.Windows;
	using Telerik.Windows.Controls;
	using Telerik.Windows.Controls.TreeView;
	
	using Common.ViewModelInfrastructure;

	using HFM.Helpers;
	using static HFM.Helpers.Enums;

	using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;
	using VirtualizationMode = Telerik.Windows.Controls.TreeView.VirtualizationMode;

	public partial class HFMMemberSelectorControl : UserControl
	{
		#region Static Fields

		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
			"ViewModel",
			typeof(MultiAdaptorConfigurationRowViewModel),
			typeof(HFMMemberSelectorControl));

		public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
			"Items",
			typeof(IEnumerable<object>),
			typeof(HFMMemberSelectorControl));

		public static readonly DependencyProperty ItemsDisplayTypeProperty = DependencyProperty.Register(
			"ItemsDisplayType",
			typeof(HFMMemberSelectorControlDisplayItemsTypeEnum),
			typeof(HFMMemberSelectorControl),
			new PropertyMetadata(HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription));

		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
			"SelectedItem",
			typeof(object),
			typeof(HFMMemberSelectorControl));

		/// <summary>
		/// Registered under the name NavigateUpCommand, matching the CLR wrapper below rather than
		/// the field name.
		/// </summary>
		public static readonly DependencyProperty NavigateUpProperty = DependencyProperty.Register(
			"NavigateUpCommand",
			typeof(Command),
			typeof(HFMMemberSelectorControl));

		public static readonly DependencyProperty NavigateDownProperty = DependencyProperty.Register(
			"NavigateDownCommand",
			typeof(Command),
			typeof(HFMMemberSelectorControl));

		#endregion

		#region Fields

		/// <summary>
		/// True until the first SelectionChanged, so the first selection change after construction
		/// leaves the drop-down open.
		/// </summary>
		private bool _executeInitial;

		/// <summary>
		/// Set by BringIntoViewAndSelectTheNode so that a selection change caused by navigation
		/// keeps the drop-down open. Every SelectionChanged resets it.
		/// </summary>
		private bool _isNavigateUpAndDownClick;

		/// <summary>
		/// Display paths of all matches from the last search in depth-first order, with parents
		/// before their descendants.
		/// </summary>
		private LinkedList<string> _linkedList;

		/// <summary>
		/// Current match for Up/Down navigation; null means no match has been visited since the
		/// search.
		/// </summary>
		private LinkedListNode<string> _linkedListNode;

		/// <summary>
		/// One-based position of the current match shown in the results text; it is 0 before the
		/// first NavigateDown.
		/// </summary>
		private int _searchFoundValue;

		/// <summary>
		/// Set by a vertical scroll so the next outside mouse-down does not close the drop-down;
		/// cleared after that handler runs.
		/// </summary>
		private bool _isInScrollingMode;

		/// <summary>
		/// Written only by the SelectedItem setter. Bindings that set the dependency property
		/// directly bypass the setter and leave this unchanged.
		/// </summary>
		private object _selectedItem;

		#endregion

		#region Constructors and Destructors

		public HFMMemberSelectorControl()
		{
			this.InitializeComponent();

			this._executeInitial = true;

			TreeViewPanel.SetVirtualizationMode(this.HFMMemberSelectorControlTreeview, VirtualizationMode.Standard);

			// Search and Clear are always executable; the Navigate commands check the match list
			// and cursor.
			this.SearchCommand = new DelegateCommand(this.ExecuteSearchCommand, this.CanExecuteSearchCommand);
			
			this.ClearCommand = new DelegateCommand(this.ExecuteClearCommand, this.CanExecuteClearCommand);
			
			this.NavigateUpCommand = new DelegateCommand(this.ExecuteNavigateUpCommand, this.CanExecuteNavigateUpCommand);
			
			this.NavigateDownCommand = new DelegateCommand(this.ExecuteNavigateDownCommand, this.CanExecuteNavigateDownCommand);
		}

		#endregion

		#region Public Properties

		public MultiAdaptorConfigurationRowViewModel ViewModel
		{
			get
			{
				return (MultiAdaptorConfigurationRowViewModel)this.GetValue(ViewModelProperty);
			}

			set
			{
				this.SetValue(ViewModelProperty, value);
			}
		}

		public IEnumerable<object> Items
		{
			get
			{
				return (IEnumerable<object>)this.GetValue(ItemsProperty);
			}

			set
			{
				this.SetValue(ItemsProperty, value);
			}
		}

		public HFMMemberSelectorControlDisplayItemsTypeEnum ItemsDisplayType
		{
			get
			{
				return (HFMMemberSelectorControlDisplayItemsTypeEnum)this.GetValue(ItemsDisplayTypeProperty);
			}

			set
			{
				this.SetValue(ItemsDisplayTypeProperty, value);
			}
		}

		public object SelectedItem
		{
			get
			{
				return this.GetValue(SelectedItemProperty);
			}

			set
			{
				this._selectedItem = value;

				this.SetValue(SelectedItemProperty, value);
			}
		}

		public Command NavigateUpCommand
		{
			get
			{
				return (Command)this.GetValue(NavigateUpProperty);
			}

			set
			{
				this.SetValue(NavigateUpProperty, value);
			}
		}

		public Command NavigateDownCommand
		{
			get
			{
				return (Command)this.GetValue(NavigateDownProperty);
			}

			set
			{
				this.SetValue(NavigateDownProperty, value);
			}
		}

		public ICommand ClearCommand { get; set; }

		public ICommand SearchCommand { get; set; }
		#endregion

		#region Methods

		private void SelectAddress(object sender, RoutedEventArgs e)
		{
			TextBox tb = sender as TextBox;

			if (tb != null)
			{
				tb.SelectAll();
			}
		}

		/// <summary>
		/// A first click on an unfocused box is marked handled and only focuses it, so the click
		/// does not replace the select-all done on focus with a caret placement.
		/// </summary>
		private void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
		{
			TextBox tb = sender as TextBox;

			if (tb != null)
			{
				if (!tb.IsKeyboardFocusWithin)
				{
					e.Handled = true;
					tb.Focus();
				}
			}
		}

		private void SearchTextBox_Search(object sender, RoutedEventArgs e)
		{
			this.ExecuteSearch();
		}

		private void SearchTextBox_Clear(object sender, RoutedEventArgs e)
		{
			this.ClearCommand.Execute(null);
		}

		private void RadTreeView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Closes the drop-down on a user selection. The first selection after construction and
			// any selection triggered by navigation are excluded, and both flags are cleared
			// afterwards.
			if (!this._executeInitial)
			{
				if (!this._isNavigateUpAndDownClick)
				{
					this.HFMMemberSelectorControl_RadDropDownButton.IsOpen = false;
				}
			}

			this._executeInitial = false;

			this._isNavigateUpAndDownClick = false;
		}

		private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Runs on every text change, so searching is live; empty text clears instead.
			this.ExecuteSearch();
		}

		private void HFMMemberSelectorControlTreeview_Loaded(object sender, RoutedEventArgs e)
		{
			this.HFMMemberSelectorControlTreeview.Width = 330;
		}

		private void Rb_Name_Checked(object sender, RoutedEventArgs e)
		{
			// Changing the display mode clears highlighting, the match list and the search text.
			this.ClearCommand.Execute(null);
		}

		private void Rb_NameAndDescription_Checked(object sender, RoutedEventArgs e)
		{
			this.ClearCommand.Execute(null);
		}

		#region Search

		private bool CanExecuteSearchCommand(object parameter)
		{
			return true;
		}

		private void ExecuteSearchCommand(object parameter)
		{
			// A fresh list and a reset cursor, so paths from an earlier search are never
			// navigated.
			this._linkedList = new LinkedList<string>();

			this._linkedListNode = null;

			this._searchFoundValue = 0;

			var searchText = this.SplitText(this.HFMMemberSelectorControlSearchTextBox.Text);

			// Items may still be unset before the members load; every item must implement
			// IHFMCacheItem, or the cast throws.
			foreach (var item in this.Items ?? Enumerable.Empty<object>())
			{
				this.FindMatches(searchText, (IHFMCacheItem)item, string.Empty);
			}

			// With matches, the counter shown here is 0; the first NavigateDown moves it to 1.
			if (this._linkedList.Count > 0)
			{
				this.HFMMemberSelectorControlSearchTextBox.ResultsText = string.Format(
					DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchFoundText,
					this._searchFoundValue,
					this._linkedList.Count);
			}
			else
			{
				this.HFMMemberSelectorControlSearchTextBox.ResultsText =
					Properties.Resources.HFMMemberSelectorControlExecuteSearchCommandNotFoundText;
			}
		}

		private string[] SplitText(string str)
		{
			// Each match is either a quoted phrase or a run of non-space, non-quote characters
			// with optional spaces around it. For cash "net income" q1 the matches trim to cash,
			// "net income", q1 and an empty final match, giving the terms cash, net income and q1.
			// A lone quote with no closing pair matches nothing and is dropped.
			var reg = "((\"[^\"]*\")|( ?[^ \"]* ?))";

			var result = System.Text.RegularExpressions.Regex.Matches(str, reg);

			List<String> terms = new List<string>();

			foreach (var item in result)
			{
				var candidat = item.ToString().Trim();

				if (!string.IsNullOrEmpty(candidat))
				{

					// Only the quoted alternative yields a candidate that starts with a quote, and
					// it always ends with one, so stripping two characters stays in range. An
					// empty pair "" becomes an empty term, which every item contains.
					if (candidat[0] == '\"')
					{
						candidat = candidat.Substring(1, candidat.Length - 2);
					}

					terms.Add(candidat);
				}
			}

			return terms.ToArray();
		}


		private bool FindMatches(string[] searchText, IHFMCacheItem item, string parentPath)
		{
			// Every node starts dimmed at 0.4 opacity and stays so unless it or a descendant
			// matches.
			var treeItem = item;

			// Default
			treeItem.SearchOpacity = 0.4;
			treeItem.GlowSize = 0;
			treeItem.GlowColor = Colors.Transparent;
			treeItem.Fontstyle = FontStyles.Normal;

			// This separator must agree with the tree view's, since BringPathIntoView and
			// GetItemByPath later resolve these strings.
			var separator = "\\";

			var myPath = string.IsNullOrEmpty(parentPath)
							 ? treeItem.DisplayText
							 : string.Format("{0}{1}{2}", parentPath, separator, treeItem.DisplayText);

			var foundLocal = true;

			// A node matches only if its DisplayText contains every term, ignoring case. With no
			// terms, such as text of only spaces, every node matches.
			foreach (var term in searchText)
			{
				if (!treeItem.DisplayText.ToUpper().Contains(term.ToUpper()))
				{
					foundLocal = false;
				}
			}

			if (foundLocal)
			{
				// Added before recursing, so the list is in pre-order, matching the tree's
				// top-to-bottom order when fully expanded.
				this._linkedList.AddLast(myPath);
			}

			var foundInChild = false;

			// Every child is visited even after one matches, since each descendant must be
			// restyled.
			foreach (var child in treeItem.Children)
			{
				if (this.FindMatches(searchText, child, myPath))
				{
					foundInChild = true;
				}
			}

			// An ancestor that only leads to matches is shown at full opacity and plain. A
			// matching node with matching descendants glows silver in italics. A matching node
			// with none below glows gold.
			if (!foundLocal & foundInChild)
			{
				// Opacity
				treeItem.SearchOpacity = 1.0;
				treeItem.GlowSize = 0;
				treeItem.GlowColor = Colors.Transparent;
				treeItem.Fontstyle = FontStyles.Normal;
			}

			if (foundLocal & foundInChild)
			{
				// Glow and Italic
				treeItem.SearchOpacity = 1.0;
				treeItem.GlowSize = 10;
				treeItem.GlowColor = Colors.Silver;
				treeItem.Fontstyle = FontStyles.Italic;
			}

			if (foundLocal & !foundInChild)
			{
				// Glow Yellow and Normal
				treeItem.SearchOpacity = 1.0;
				treeItem.GlowSize = 10;
				treeItem.GlowColor = Colors.Gold;
				treeItem.Fontstyle = FontStyles.Normal;
			}

			// Returning true lets the caller mark itself as an ancestor of a match.
			return foundInChild || foundLocal;
		}

		private bool CanExecuteClearCommand(object parameter)
		{
			return true;
		}

		private void ExecuteClearCommand(object parameter)
		{
		    // Restores full opacity on every node recursively, then empties the match list,
		    // cursor, counter, results text and search text.
		    if (Items == null) return;
		    Items.ToList().ForEach(item =>
		    {
			    ClearOpacityOfCacheItem((IHFMCacheItem) item);
		    });
		    this.ClearSearchFoundValue();
		}

		private void ClearOpacityOfCacheItem(IHFMCacheItem tn)
		{
			// Opacity
			tn.SearchOpacity = 1.0;
			tn.GlowSize = 0;
			tn.GlowColor = Colors.Transparent;
			tn.Fontstyle = FontStyles.Normal;

			tn.Children.ToList().ForEach(child =>
			{
				this.ClearOpacityOfCacheItem(child);
			});
		}

		private bool CanExecuteNavigateUpCommand(object parameter)
		{
			// Up needs a current match with one before it, so it is disabled at the first match
			// and before any navigation.
			return this._linkedListNode != null && this._linkedListNode.Previous != null;
		}

		private void ExecuteNavigateUpCommand(object parameter)
		{
			// The decrement is overwritten when BringIntoViewAndSelectTheNode recomputes the
			// counter from the node.
			this._searchFoundValue--;

			this._linkedListNode = this._linkedListNode.Previous;

			this.BringIntoViewAndSelectTheNode();
		}

		private bool CanExecuteNavigateDownCommand(object parameter)
		{
			// Down stays enabled until the counter reaches the match count. With three matches the
			// counter goes 0, 1, 2, 3 and Down then disables.
			return this._linkedList != null && this._linkedList.Count > 0 && this._searchFoundValue != this._linkedList.Count;
		}

		private void ExecuteNavigateDownCommand(object parameter)
		{
			// The first Down after a search starts at the head of the list.
			if (this._linkedListNode == null)
			{
				this._linkedListNode = this._linkedList.First;
			}
			else
			{
				this._linkedListNode = this._linkedListNode.Next;
			}

			this.BringIntoViewAndSelectTheNode();
		}

		private void ExecuteSearch()
		{
			// Whitespace-only text is not empty here, so it searches and every node matches.
			if (!string.IsNullOrEmpty(this.HFMMemberSelectorControlSearchTextBox.Text))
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
			if (this._linkedList != null)
			{
				this._linkedList.Clear();
			}

			this._linkedListNode = null;
			this._searchFoundValue = 0;
			this.HFMMemberSelectorControlSearchTextBox.ResultsText = string.Empty;
			this.HFMMemberSelectorControlSearchTextBox.Text = string.Empty;
		}

		private void BringIntoViewAndSelectTheNode()
		{
			if (this._linkedListNode != null)
			{
				// The counter is the first index of this path. If two matches share a display
				// path, both report the earlier position.
				this._searchFoundValue = this._linkedList.ToList().IndexOf(this._linkedListNode.Value) + 1;

				this.HFMMemberSelectorControlSearchTextBox.ResultsText = string.Format(
					DataAdaptors.Common.Properties.Resources.MemberSelectorControlSearchFoundText,
					this._searchFoundValue,
					this._linkedList.Count);

				this.HFMMemberSelectorControlTreeview.BringPathIntoView(this._linkedListNode.Value);
				// GetItemByPath can return null, in which case focus and selection are skipped.
				var item = this.HFMMemberSelectorControlTreeview.GetItemByPath(this._linkedListNode.Value);

				if (item != null)
				{
					item.Focus();
					item.IsSelected = true;
				}

				// Marks the coming selection change as navigation, then forces the drop-down open
				// in case the selection above closed it.
				this._isNavigateUpAndDownClick = true;
				this.HFMMemberSelectorControl_RadDropDownButton.IsOpen = true;
			}
		}

		#endregion

		private void HFMMemberSelectorControlTreeview_ItemClick(object sender, RadRoutedEventArgs e)
		{
			this.HFMMemberSelectorControl_RadDropDownButton.IsOpen = false;
		}

		private void HFMMemberSelectorControl_RadDropDownButton_DropDownOpened(object sender, RoutedEventArgs e)
		{
			// Registers the outside-click handler on whichever known ancestor view hosts this
			// control. The exact type check skips subclasses of those views.
			if (this.Parent.ParentOfType<HFMDataAdaptorConfigurationView>() != null
				&& this.Parent.ParentOfType<HFMDataAdaptorConfigurationView>().GetType() == typeof(HFMDataAdaptorConfigurationView))
			{
				Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(
					this.Parent.ParentOfType<HFMDataAdaptorConfigurationView>(),
					this.HFMMemberSelector_UserControl_PreviewMouseLeftButtonUp);
			}

			if (this.Parent.ParentOfType<HFM.SetPOVDefaults.SetPOVDefaultsDialog>() != null
				&& this.Parent.ParentOfType<HFM.SetPOVDefaults.SetPOVDefaultsDialog>().GetType() == typeof(HFM.SetPOVDefaults.SetPOVDefaultsDialog))
			{
				Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(
					this.Parent.ParentOfType<HFM.SetPOVDefaults.SetPOVDefaultsDialog>(),
					this.HFMMemberSelector_UserControl_PreviewMouseLeftButtonUp);
			}

			if (this.Parent.ParentOfType<HFMMultiAdaptorConfigurationView>() != null
				&& this.Parent.ParentOfType<HFMMultiAdaptorConfigurationView>().GetType() == typeof(HFMMultiAdaptorConfigurationView))
			{
				Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(
					this.Parent.ParentOfType<HFMMultiAdaptorConfigurationView>(),
					this.HFMMemberSelector_UserControl_PreviewMouseLeftButtonUp);
			}

			// Focuses the search box so that typing starts a search right away.
			Keyboard.Focus(this.HFMMemberSelectorControlSearchTextBox);
		}

		private void HFMMemberSelector_UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Outside the scroll case, the drop-down stays open only when the event source is this
			// user control itself; any other source closes it.
			if (!this._isInScrollingMode)
			{
				var isFromHfmMemverSelectionControl = e.Source.ToString().Contains("HFMMemberSelectorControl");

				if (!isFromHfmMemverSelectionControl)
				{
					this.HFMMemberSelectorControl_RadDropDownButton.IsOpen = false;
				} else if (isFromHfmMemverSelectionControl && e.Source != this.HFMMemberSelector_UserControl)
				{
					this.HFMMemberSelectorControl_RadDropDownButton.IsOpen = false;
				}
			}

		    // Cleared on every call, so one scroll suppresses at most one closing.
		    this._isInScrollingMode = false;
		}

		private void HFMMemberSelectorControl_RadDropDownButton_DropDownClosed(object sender, RoutedEventArgs e)
		{
			// Mirrors DropDownOpened. Any exception while removing the handlers is swallowed, so
			// closing the drop-down does not fail.
			try
			{
				if (this.Parent.ParentOfType<HFMDataAdaptorConfigurationView>() != null
					&& this.Parent.ParentOfType<HFMDataAdaptorConfigurationView>().GetType() == typeof(HFMDataAdaptorConfigurationView))
				{
					Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(
						this.Parent.ParentOfType<HFMDataAdaptorConfigurationView>(), 
						this.HFMMemberSelector_UserControl_PreviewMouseLeftButtonUp);
				}

				if (this.Parent.ParentOfType<HFM.SetPOVDefaults.SetPOVDefaultsDialog>() != null
					&& this.Parent.ParentOfType<HFM.SetPOVDefaults.SetPOVDefaultsDialog>().GetType() == typeof(HFM.SetPOVDefaults.SetPOVDefaultsDialog))
				{
					Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(
						this.Parent.ParentOfType<HFM.SetPOVDefaults.SetPOVDefaultsDialog>(), 
						this.HFMMemberSelector_UserControl_PreviewMouseLeftButtonUp);
				}

				if (this.Parent.ParentOfType<HFMMultiAdaptorConfigurationView>() != null
					&& this.Parent.ParentOfType<HFMMultiAdaptorConfigurationView>().GetType() == typeof(HFMMultiAdaptorConfigurationView))
				{
					Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this.Parent.ParentOfType<HFMMultiAdaptorConfigurationView>(), this.HFMMemberSelector_UserControl_PreviewMouseLeftButtonUp);
				}
			}
			catch
			{
			}
			
		}

		private void Button_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Clearing the selection also sets ResetToMappedValue on the row view model, when one
			// is bound, before the drop-down closes.
			if (this.ViewModel != null)
			{
				this.ViewModel.ResetToMappedValue = true;
			}

			this.SelectedItem = null;
			this.HFMMemberSelectorControl_RadDropDownButton.IsOpen = false;
		}

		private void HFMMemberSelectorControl_RadDropDownButton_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// Only vertical scrolling sets the flag; horizontal changes do not.
			if (e.VerticalChange != 0)
			{
				this._isInScrollingMode = true;
			}
		}

		#endregion
	}
}
