/*
 * Connects a ribbon-based menu view to its ApplicationMenuViewModel when the view loads. It hands
 * the ribbon and bar manager to the view model's editor, cancels every ribbon popup menu, and
 * subscribes to view model events that close the secondary-tags split button or select a tree
 * node. The split button and tree view are stored in fields by their own Loaded handlers, and most
 * later handlers use those fields, so those Loaded events must fire before them. Key, selection
 * and drop-down handlers keep the split button open while the user works in the dimension tree. A
 * gallery click applies a table style to the table at the caret, and a page-change handler stops
 * the ribbon from moving from the tags page to the table design page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.RichEdit.UI;
using CommonServiceLocator;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Services.Contracts.CurrentDocument;
using TaxonomyData;

namespace GalveRia
{
	public partial class ApplicationMenuView : UserControl
	{
		private ICurrentDocumentService _currentDocumentService;
		public ApplicationMenuView()
		{
			InitializeComponent();
		}

		private ICurrentDocumentService CurrentDocumentService
		{
			// The service is looked up through the ServiceLocator on first access and cached in
			// the field, so later accesses reuse the same instance.
			get { return _currentDocumentService ?? (_currentDocumentService = ServiceLocator.Current.GetInstance<ICurrentDocumentService>()); }
		}

		private void ApplicationMenuView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // This hard cast throws if DataContext is not an ApplicationMenuViewModel, whereas the
            // other handlers use 'as' and return on null.
            ApplicationMenuViewModel vm = (ApplicationMenuViewModel)DataContext;
            vm.NewEditor.BarManager = ApplicationMenuView_BarManager;
            vm.NewEditor.Ribbon = ApplicationMenuView_RibbonControl;
            // The handler is registered by event name through WeakEventManager rather than with
            // +=.
            WeakEventManager<RibbonControl, RibbonPopupMenuShowingEventArgs>.AddHandler(vm.NewEditor.Ribbon, "RibbonPopupMenuShowing", OnRibbonPopupMenuShowing);

            vm.CloseSecondaryTagsSplitButton += (a, b) => { CloseSplitButton(); };
            vm.SelectSecondaryTagsTreeViewItem += Vm_SelectSecondaryTagsTreeViewItem;
            vm.FocusToFontSize += (a, b) => { FocusFontSize(); };
        }
		private static void OnRibbonPopupMenuShowing(object sender, RibbonPopupMenuShowingEventArgs e)
		{
			e.Cancel = true;
		}
		private void DataAdaptorMenuItem_OnClick(object sender, RoutedEventArgs e)
		{
			// The command opens the dialog only for a ShowDataAdaptorDialogParameter: the selected tag's adaptor type.
			var vm = (ApplicationMenuViewModel)DataContext;
			vm.ShowDataAdaptorDialogCommand.Execute(new Data.ShowDataAdaptorDialogParameter { NewAdaptorType = vm.ContextualSelectedTagDataObjectAdaptorType });
		}
		private void SecondaryTagsSplitButton_OnLoaded(object sender, RoutedEventArgs e)
		{
			_secondaryTagsSplitButton = (RadRibbonSplitButton)sender;
		}

		private void SecondaryTagsRadTreeView_OnLoaded(object sender, RoutedEventArgs e)
		{
			_secondaryTagsRadTreeView = (RadTreeView)sender;
		}

		private void ContextualSelectedTagsRadGridView_OnSelectionChanged(object sender, SelectionChangeEventArgs e)
		{
			((ApplicationMenuViewModel)DataContext).RefreshTagsForEdit();
		}

		/// <summary>
		/// This is called directly from DropDownOpened, not from the generator. It does nothing
		/// until containers exist, then expands each collapsed top-level node. A container that is
		/// not realized comes back null, and because null?.IsExpanded == false is false, that node
		/// is skipped.
		/// </summary>
		private void EditDimensionTreeContainerGenerator_StatusChanged()
		{
			if (_secondaryTagsRadTreeView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
			{
				return;
			}

			foreach (HypercubeNode node in _secondaryTagsRadTreeView.Items)
			{
				RadTreeViewItem container = (RadTreeViewItem)_secondaryTagsRadTreeView.ItemContainerGenerator.ContainerFromItem(node);
				if (container?.IsExpanded == false)
				{
					container.IsExpanded = true;
				}
			}
		}

		private void FocusFontSize()
		{
		}

		private void CloseSplitButton()
		{
			_secondaryTagsSplitButton.IsOpen = false;
		}

		/// <summary>
		/// Remembers the selected node and its container so that PreviewKeyUp can restore them when
		/// the tree's SelectedItem is later null. A selection that is not an IDomainMemberNode
		/// clears both fields.
		/// </summary>
		private void EditDimensionTree_Selected(object sender, RadRoutedEventArgs e)
		{
			_secondaryTagsSplitButton.IsOpen = true;
			_selectedDomainMemberNode = _secondaryTagsRadTreeView.SelectedItem as IDomainMemberNode;
			_selectedTreeViewItem = _selectedDomainMemberNode != null ? _secondaryTagsRadTreeView.ContainerFromItemRecursive(_selectedDomainMemberNode) : null;
			e.Handled = true;
		}

		private void EditDimensionTree_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			_secondaryTagsSplitButton.IsOpen = true;
		}

		/// <summary>
		/// Marking KeyUp and KeyDown as handled keeps them from bubbling further while the
		/// drop-down is forced to stay open.
		/// </summary>
		private void EditDimensionTree_KeyUp(object sender, KeyEventArgs e)
		{
			_secondaryTagsSplitButton.IsOpen = true;
			e.Handled = true;

		}

		private void EditDimensionTree_KeyDown(object sender, KeyEventArgs e)
		{
			_secondaryTagsSplitButton.IsOpen = true;
			e.Handled = true;
		}

		private void EditDimensionTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ApplicationMenuViewModel vm = DataContext as ApplicationMenuViewModel;

			if (vm == null)
			{
				return;
			}

			// The flag is set when the drop-down opens and cleared in LostFocus. Only while it is
			// set does a selection change reopen the split button.
			if (vm.KeepOpenSecondarySplitButton)
			{
				_secondaryTagsSplitButton.IsOpen = true;
			}

			e.Handled = true;
		}

		private void SecondarySplitButton1_DropDownOpened(object sender, RoutedEventArgs e)
		{
			ApplicationMenuViewModel vm = DataContext as ApplicationMenuViewModel;

			if (vm == null)
			{
				return;
			}

			vm.IsApplicationMenuSecondaryTagsSplitButtonOpen = true;
			vm.KeepOpenSecondarySplitButton = true;
			// Expanding the top-level nodes each time the drop-down opens shows their children
			// without an extra click.
			EditDimensionTreeContainerGenerator_StatusChanged();
		}

		private void SecondarySplitButton1_DropDownClosed(object sender, RoutedEventArgs e)
		{
			ApplicationMenuViewModel vm = DataContext as ApplicationMenuViewModel;

			if (vm == null)
			{
				return;
			}

			vm.IsApplicationMenuSecondaryTagsSplitButtonOpen = false;
		}

		/// <summary>
		/// The view model passes the node as the sender, not in the event args, and a sender that
		/// is not a node is ignored. Both the realized container, found recursively, and the node's
		/// own IsSelected flag are set.
		/// </summary>
		public void Vm_SelectSecondaryTagsTreeViewItem(object sender,EventArgs e)
		{
			IDomainMemberNode node = sender as IDomainMemberNode;

			if (node == null)
			{
				return;
			}

			RadTreeViewItem tvi = _secondaryTagsRadTreeView.ContainerFromItemRecursive(node);

			if (tvi != null)
			{
				tvi.IsSelected = true;
			}

			node.IsSelected = true;
		}

		/// <summary>
		/// For Space there are three cases: a current tree selection is focused and marked
		/// selected, otherwise the node and container stored by EditDimensionTree_Selected are
		/// reselected, and if neither exists the event stays unhandled. For example, once node A
		/// has been stored, Space with no tree selection selects A again.
		/// </summary>
		private void EditDimensionTree_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			_secondaryTagsSplitButton.IsOpen = true;

			if (e.Key != Key.Space)
			{
				return;
			}

			if (_secondaryTagsRadTreeView.SelectedItem != null)
			{
				if (_secondaryTagsRadTreeView.SelectedItem is IDomainMemberNode node)
				{
					_secondaryTagsRadTreeView.ContainerFromItemRecursive(node)?.Focus();
					node.IsSelected = true;
				}
			}
			else if (_selectedDomainMemberNode != null)
			{
				_selectedDomainMemberNode.IsSelected = true;
				if (_selectedTreeViewItem != null)
				{
					_selectedTreeViewItem.IsSelected = true;
				}
			}
			else
			{
				return;
			}
			e.Handled = true;
		}
		private void BackStage_SizeChanged(object sender, SizeChangedEventArgs e)
		{
		}

		private void ApplicationMenuView_BackStage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var vm = DataContext as ApplicationMenuViewModel;
			if (vm == null)
			{
				return;
			}
			// Runs on every visibility change, showing or hiding, and cancels pending grid edits
			// through the view model.
			vm.RaiseCancelGridEdits();
		}

		private void SecondarySplitButton1_LostFocus(object sender, RoutedEventArgs e)
		{
			ApplicationMenuViewModel vm = DataContext as ApplicationMenuViewModel;

			if (vm == null)
			{
				return;
			}

			// Only a sender that is not a RadSplitButton clears the keep-open flag.
			if (sender is RadSplitButton == false)
			{
				vm.KeepOpenSecondarySplitButton = false;
			}

		}

		private void EditDimensionTree_OnItemClick(object sender, RadRoutedEventArgs e)
		{
			if (sender is RadTreeView treeView)
			{
				// A click selects the node only if it reports IsUsable.
				if (treeView.SelectedItem is IDomainMemberNode node && node.IsUsable)
				{
					node.IsSelected = true;
				}
			}
		}

		private RadRibbonSplitButton _secondaryTagsSplitButton;
		private RadTreeView _secondaryTagsRadTreeView;
		private IDomainMemberNode _selectedDomainMemberNode;
		private RadTreeViewItem _selectedTreeViewItem;

		private void Gallery_OnItemClick(object sender, GalleryItemEventArgs e)
		{
			if (!(e.Item.Caption is TableStyleItem item))
			{
				return;
			}

			var document = CurrentDocumentService.CurrentDocument.CurrentSegment.NewContent;
			var pos = document.CaretPosition;
			// Every exit after this point, including the no-cell return, calls EndUpdateDocument
			// with the same subDocument.
			var subDocument = pos.BeginUpdateDocument();
			// If the caret is not inside a cell, the position one character back is tried, so a
			// caret just after a table still finds it; if neither is in a table, nothing is changed.
			var cell = subDocument.Tables.GetTableCell(pos) ?? subDocument.Tables.GetTableCell(subDocument.CreatePosition(pos.ToInt() - 1));
			if (cell == null)
			{
				pos.EndUpdateDocument(subDocument);
				return;
			}
			var table = cell.Table;
			// Only the style named "Table (i)" takes its indent from the document's TableSettings.
			// For any other style the table's current indent is read here and written back after
			// the style is assigned.
			float indent = item.StyleName == "Table (i)" ? (float)CurrentDocumentService.CurrentDocument.TableSettings.Indentation : table.Indent;
			// The style and the indent are changed inside one BeginUpdate/EndUpdate batch.
			subDocument.BeginUpdate();
			{
				table.Style = document.TableStyles[item.StyleName];
				table.Indent = indent;
			}
			subDocument.EndUpdate();
			pos.EndUpdateDocument(subDocument);
		}

		private void ApplicationMenuView_RibbonControl_OnSelectedPageChanged(object sender, RibbonPropertyChangedEventArgs e)
		{
			var oldPage = e.OldValue as RibbonPage;
			// Only a direct move from the tags page to the table design page is reverted; every
			// other page change goes through.
			if (oldPage?.Name == "pageXbrlTags")
			{
				var newPage = e.NewValue as RibbonPage;
				if (newPage?.Name == "pageTableToolsDesign")
				{
					ApplicationMenuView_RibbonControl.SelectedPageName = "pageXbrlTags";
				}
			}
		}
	}
}
