/*
 * Code-behind for a Telerik tree of secondary tags, with a search box above it, that lets the user
 * select, search and drag tags. The constructor resolves the ApplicationMenuViewModel from the
 * Unity container. The TaxonomyViewModel arrives later through DataContext, and its events then
 * drive node selection, path expansion and the search box text. A drag from the tree builds a
 * TaxonomyViewDragItem from the selected parent node's primary tag, the labels of the view model's
 * selected dimension references and a period from the menu view model. Size and selection changes
 * resize the tree to fill the control below the search grid.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Data;
using Unity;
using CommonServiceLocator;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;

namespace GalveRia
{
    using TaxonomyData;
    using UIControls;
    using Telerik.Windows.DragDrop;
    using Telerik.Windows;
    using log4net;

    /// <summary>
    /// Interaction logic for TaxonomySecondaryTagsView.xaml
    /// </summary>
    public partial class TaxonomySecondaryTagsView : UserControl
    {
        public bool EnableSizeBinding { get; set; }
		
        public TaxonomySecondaryTagsView()
        {
            EnableSizeBinding = true;
            
            // InitializeComponent must run first, because it creates TaxonomyView_DimensionTree,
            // which the drag handlers and virtualization setting below are attached to.
            InitializeComponent();

            // Calling RegisterClassHandler is required to ensure right-clicking also selects items
            EventManager.RegisterClassHandler(typeof(RadTreeViewItem), UIElement.MouseDownEvent, new MouseButtonEventHandler(OnTreeViewItemMouseDown));
            
            // _avm is resolved once through the global service locator; GetDragPayload returns
            // null while it is null.
            IUnityContainer container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _avm = container.Resolve<ApplicationMenuViewModel>();

            // Install the main RadDragAndDropManager event handlers
            DragDropManager.AddDragInitializeHandler(TaxonomyView_DimensionTree, OnDragInitialized, true);
            // The last argument true makes both handlers run even when another handler has already
            // marked the event handled.
            DragDropManager.AddDragOverHandler(TaxonomyView_DimensionTree, TaxonomySecondaryTagsView.OnDragOver, true);

            // With Standard virtualization, item containers exist only for realized items, so
            // container lookups elsewhere in this class can return null.
            TreeViewPanel.SetVirtualizationMode(TaxonomyView_DimensionTree, Telerik.Windows.Controls.TreeView.VirtualizationMode.Standard);
        }

        private void SelectAddress(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// A press on a TextBox that lacks keyboard focus is swallowed and replaced by giving it
        /// focus, so the click does not move the caret or undo the SelectAll done on focus.
        /// </summary>
        private void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }

        /// <summary>
        /// Requires DataContext to be a TaxonomyViewModel; the command runs with a null parameter,
        /// so the search text must be stored on the view model before it executes.
        /// </summary>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as TaxonomyViewModel;
            viewModel.SearchTextSecondaryTree = SecondaryTaxonomyView_searchTextBox.Text;
            viewModel.SearchSecondaryTagsCommand.Execute(null);
        }

        private void SearchTextBox_Clear(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as TaxonomyViewModel;
            viewModel.ClearSecondaryTagsCommand.Execute(null);
        }

        /// <summary>
        /// Prevent context menu from displaying if a tag wasn't clicked on
        /// </summary>
        private void TaxonomyView_DimensionTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (TaxonomyView_DimensionTree.SelectedItem == null)
                e.Handled = true;
        }

        /// <summary>
        /// Registered as a class handler, so it runs for every RadTreeViewItem. A right-button
        /// press selects the item before the context menu opens, which keeps the SelectedItem check
        /// in ContextMenuOpening from cancelling the menu.
        /// </summary>
        public static void OnTreeViewItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            RadTreeViewItem item = sender as RadTreeViewItem;
            if (item != null && e.RightButton == MouseButtonState.Pressed)
            {
                item.IsSelected = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The sender is the node to select. When its container is not realized, only the data
        /// node's IsSelected is set.
        /// </summary>
        public void Vm_SelectDimensionTreeViewItem(object sender, EventArgs e)
        {
            var selectedNode = sender as IDomainMemberNode;
            if (selectedNode != null)
            {
                var rtvi = TaxonomyView_DimensionTree.ContainerFromItemRecursive(selectedNode);
                if (rtvi != null)
                    rtvi.IsSelected = true;

                selectedNode.IsSelected = true;
            }
        }

        /// <summary>
        /// Last selection seen by DimensionTree_Selected, used by DimensionTree_PreviewKeyUp to
        /// restore selection when the tree reports none.
        /// </summary>
        private IDomainMemberNode _selectedDomainMemberNode;
        private RadTreeViewItem _selectedTreeViewItem;

        private void DimensionTree_Selected(object sender, RadRoutedEventArgs e)
        {
            _selectedDomainMemberNode = TaxonomyView_DimensionTree.SelectedItem as IDomainMemberNode;
            // A selection that is not an IDomainMemberNode leaves both cached fields null.
            _selectedTreeViewItem = _selectedDomainMemberNode != null ? TaxonomyView_DimensionTree.ContainerFromItemRecursive(_selectedDomainMemberNode) : null;
        } 

        /// <summary>
        /// Space re-applies selection: to the tree's current item if there is one, otherwise to the
        /// cached node and container. Space is always marked handled; other keys pass through
        /// untouched.
        /// </summary>
        private void DimensionTree_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space)
            {
                return;
            }

            if (TaxonomyView_DimensionTree.SelectedItem != null)
            {
                var selectedNode = TaxonomyView_DimensionTree.SelectedItem as IDomainMemberNode;
                if (selectedNode != null)
                {

                    TaxonomyView_DimensionTree.ContainerFromItemRecursive(selectedNode)?.Focus();
                    selectedNode.IsSelected = true;

                }				
            }
            else if (_selectedDomainMemberNode != null)
            {
                _selectedDomainMemberNode.IsSelected = true;
                if (_selectedTreeViewItem != null)
                    _selectedTreeViewItem.IsSelected = true;
            }

            e.Handled = true;
        }

        void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateDimensionTreeSizes();
        }

        /// <summary>
        /// Only a TaxonomyViewModel is accepted; null or another type keeps the previous _tvm and
        /// its subscriptions. Removing before adding leaves a single subscription per event when
        /// the same view model is assigned again.
        /// </summary>
        void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as TaxonomyViewModel;
            if (viewModel != null)
            {
                _tvm = viewModel;
                
                RemoveEventHandlers();
                AddEventHandlers();
            }
        }

        private void RemoveEventHandlers()
        {
            _tvm.SelectDimensionTreeViewItem -= Vm_SelectDimensionTreeViewItem;
            _tvm.ExpandToSecondaryTreeNode -= Vm_ExpandToSecondaryTreeNode;
            _tvm.SetSecondarySearchText -= SetSecondarySearchText;
        }

        private void AddEventHandlers()
        {
            _tvm.SelectDimensionTreeViewItem += Vm_SelectDimensionTreeViewItem;
            _tvm.ExpandToSecondaryTreeNode += Vm_ExpandToSecondaryTreeNode;
            _tvm.SetSecondarySearchText += SetSecondarySearchText;
        }

        private void Vm_ExpandToSecondaryTreeNode(object sender, ExpandToPrimaryTreeNodeEventArgs e)
        {
				// Bringing the path into view first realizes its items, so GetItemByPath can find
				// the container; it can still return null.
				TaxonomyView_DimensionTree.BringPathIntoView(e.path);

                var tvi = TaxonomyView_DimensionTree.GetItemByPath(e.path);
                if (tvi != null)
                {
                    tvi.Focus();
                    tvi.IsSelected = true;
                }
        }

        private void SetSecondarySearchText(object sender, EventArgs __)
        {
            SetSearchText(_tvm.SearchTextSecondaryTree);
        }
		
		/// <summary>
		/// The box is cleared before InputMode changes and the text is set after, so the mode
		/// switch always happens on an empty box. Null or empty text leaves the box empty in Prompt
		/// mode.
		/// </summary>
		private void SetSearchText(string textToSearch)
		{
			if (!string.IsNullOrEmpty(textToSearch))
			{
				SecondaryTaxonomyView_searchTextBox.Text = string.Empty;
				SecondaryTaxonomyView_searchTextBox.InputMode = InputMode.Search;
				SecondaryTaxonomyView_searchTextBox.Text = textToSearch;
			}
			else
			{
				SecondaryTaxonomyView_searchTextBox.Text = string.Empty;
				SecondaryTaxonomyView_searchTextBox.InputMode = InputMode.Prompt;
				SecondaryTaxonomyView_searchTextBox.Text = string.Empty;
			}
		}

        void TaxonomyView_DimensionTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateDimensionTreeSizes();
        }

        private void TaxonomyView_DimensionTree_OnItemClick(object sender, RadRoutedEventArgs e)
        {
            var tree = sender as RadTreeView;
            if (tree != null)
            {
                var node = tree.SelectedItem as IDomainMemberNode;
                // Nodes whose IsUsable is false are not marked selected on click.
                if (node != null && node.IsUsable)
                {
                    node.IsSelected = true;
                }
            }
        }

        internal void OnDragInitialized(object s, DragInitializeEventArgs e)
        {
            var timerKey = Common.Helpers.PerformanceHelper.Start("OnDragInitialized()");

            // Without an OriginalSource the drag is left unconfigured; the timer is stopped on
            // this path as on the normal one.
            if (e.OriginalSource == null)
            {
                Common.Helpers.PerformanceHelper.Stop(timerKey);
                return;
            }

            e.AllowedEffects = DragDropEffects.All;
            TaxonomyViewDragItem dragItem = GetDragPayload();
            if (dragItem != null) 
            {
                // The item is stored under TaxonomyViewDragItem.Key, the same key OnDragOver uses
                // to read it back.
                IDragPayload dragPayload = DragDropPayloadManager.GeneratePayload(null);
                dragPayload.SetData(TaxonomyViewDragItem.Key, dragItem);
                e.Data = dragPayload;    
                e.DragVisual = new ContentControl()
                {
                    Content = dragItem,
                    ContentTemplate = Application.Current.Resources["TVDragTemplate"] as DataTemplate,
                };
                // A drag starting at (10, 20) gets its visual offset to (26, 36).
                e.DragVisualOffset = e.RelativeStartPoint + new Vector(16, 16);
            } 
            else
            {
                // No payload means no drop effect, which keeps the drag from starting.
                e.AllowedEffects = DragDropEffects.None;
            }

            Common.Helpers.PerformanceHelper.Stop(timerKey);
        }

        /// <summary>
        /// Every drag-over resets the cue to Add with empty text and reports Copy, whether or not a
        /// TaxonomyViewDragItem is found.
        /// </summary>
        static void OnDragOver(object sender, DragEventArgs e)
        {
            var timerKey = Common.Helpers.PerformanceHelper.Start("OnDragOver()");

            var dragItem = DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;
            if (dragItem != null) 
            {
                dragItem.DragCueText = string.Empty;
                dragItem.DragCueAction = TaxonomyViewDragCueAction.Add;
            }
            e.Effects = DragDropEffects.Copy;
            e.Handled = true;

            Common.Helpers.PerformanceHelper.Stop(timerKey);
        }  

        static readonly ILog Log = LogManager.GetLogger(typeof(TaxonomySecondaryTagsView));
		
        private TaxonomyViewModel _tvm;
        private readonly ApplicationMenuViewModel _avm;

        /// <summary>
        /// Returns null unless both view models, a current document and a selected
        /// SecondaryTagParentNodeViewModel with a primary tag node exist.
        /// </summary>
        TaxonomyViewDragItem GetDragPayload()
        {
            if (_avm == null || _tvm == null || _avm.CurrentDocument == null)
                return null;

            var selectedSecondaryTags = new StringBuilder();
            var taxonomy = _tvm.CurrentTaxonomy;
            var secondaryRefs = _tvm.SelectedDimensionReferences.ToList();
            secondaryRefs.ForEach((dimRef) =>
            {
                // A separator goes before each reference found past index 0, so references A, B, C
                // produce "A, B, C".
                if (secondaryRefs.IndexOf(dimRef) > 0)
                    selectedSecondaryTags.Append(", ");
                
                var explicitDimRef = dimRef as ExplicitDomainMemberReference;
                if (explicitDimRef != null)
                {
                    selectedSecondaryTags.Append(taxonomy.GetDomainMemberNodeDisplayLabelByName(explicitDimRef));
                    return;
                }
                
                var typedDimRef = dimRef as TypedDomainMemberReference;
                if (typedDimRef != null)
                {
                    // Typed references take their label from the current document's typed domain
                    // item with the matching object id.
                    string tagLabel = _avm.CurrentDocument.TypedDomainItems.Find(typedDimRef.TypedReferenceObjectId).DisplayName;
                    selectedSecondaryTags.Append(tagLabel);
                    return;
                }
            });

            var selectedParentNode = TaxonomyView_DimensionTree.SelectedItem as SecondaryTagParentNodeViewModel;
            if (selectedParentNode == null)
                return null;
                                        
            var selectedNode = selectedParentNode.PrimaryTagNode;
            if (selectedNode == null)
                return null;

            Log.InfoFormat("Drag started with tag of type {0} from Primary Tags panel", selectedNode.Type);
      
            return new TaxonomyViewDragItem()
            {
                PrimaryTag = selectedNode,
                SecondaryTags = !string.IsNullOrEmpty(selectedSecondaryTags.ToString()) ? selectedSecondaryTags.ToString() : Properties.Resources.TaxonomyViewOnDragInfoDefaultSecondaryTagsString,
                TargetPeriod = _avm.GetPeriodReference(selectedNode.PeriodType, selectedNode.LabelType)
            };
        }
		
		/// <summary>
		/// The parent grid is first measured with unbounded space. The tree height is then the
		/// control height minus the search grid height and one more unit: 400 and 30 give 369.
		/// Non-positive values, such as before layout, leave the sizes unchanged.
		/// </summary>
		private void UpdateDimensionTreeSizes()
		{

            TaxonomyView_SecondaryTagsAccordionItem_PrimaryItem_ParentGrid.Measure(new Size
            {
                Height = double.PositiveInfinity,
                Width = double.PositiveInfinity
            });

            var preferredHeight = ActualHeight - (1 + TaxonomyView_SecondaryTagsAccordionItem_SearchGrid.ActualHeight);
            var preferredWidth = ActualWidth;

            if (preferredHeight > 0)
            {
                TaxonomyView_DimensionTree.Height = preferredHeight;
            }

            if (preferredWidth <= 0) return;
            
            TaxonomyView_SecondaryTagsAccordionItem_PrimaryItem_ParentGrid.Width = preferredWidth;
            TaxonomyView_DimensionTree.Width = preferredWidth;
 
		}
	}

	/// <summary>
	/// Event data naming the taxonomy node to update.
	/// </summary>
	public class TaxonomyTreeViewChangedEventArgs : EventArgs
	{
		public TaxonomyNode NodeToUpdate { get; set; }
	}
}
