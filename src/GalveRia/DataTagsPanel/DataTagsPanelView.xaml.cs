/*
 * Code-behind for a panel that shows a taxonomy tree with a search box, and lets the user drag a
 * selected tree node out as a tag. The constructor wires Telerik drag handlers to the tree and
 * takes the Unity container from the service locator. DataContextChanged captures the panel's view
 * model, subscribes to its search-text and expand-to-node events, and resolves the application
 * menu view model. Dragging reads the tree's current selection and both view models, so it depends
 * on DataContextChanged having already run. Size and selection changes resize the tree to fill the
 * space left below the search grid.
 */
using CommonServiceLocator;
using Unity;
using Data;
using TaxonomyData;
using log4net;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.DragDrop;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

namespace GalveRia.DataTagsPanel
{
    public partial class DataTagsPanelView : UserControl
    {
        /// <summary>
        /// Taken from the service locator in the constructor; used only to resolve the application
        /// menu view model when the DataContext changes.
        /// </summary>
        private readonly IUnityContainer _container;
        /// <summary>
        /// Null until the DataContext becomes a DataTagsPanelViewModel; read by drag payload
        /// creation and the search handlers.
        /// </summary>
        private DataTagsPanelViewModel _dtpvm;
        /// <summary>
        /// Supplies the target period for drag payloads; resolved at the same time as _dtpvm.
        /// </summary>
        private ApplicationMenuViewModel _avm;
        public DataTagsPanelView()
        {
            InitializeComponent();
            // Class handler for every RadTreeViewItem, so right-clicks select the item before
            // anything else reacts to the click.
            EventManager.RegisterClassHandler(typeof(Telerik.Windows.Controls.RadTreeViewItem), Mouse.MouseDownEvent, new MouseButtonEventHandler(OnTreeViewItemMouseDown));
            Telerik.Windows.DragDrop.DragDropManager.AddDragInitializeHandler(DataTagsPanelView_TaxonomyTree, OnDragInitialized);
            Telerik.Windows.DragDrop.DragDropManager.AddDragOverHandler(DataTagsPanelView_TaxonomyTree, OnDragOver);
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            // Standard virtualization means items are created as they scroll into view, so
            // GetItemByPath can return null for a node that has not been realized.
            Telerik.Windows.Controls.TreeView.TreeViewPanel.SetVirtualizationMode(DataTagsPanelView_TaxonomyTree, Telerik.Windows.Controls.TreeView.VirtualizationMode.Standard);
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(DataTagsPanelView));

        /// <summary>
        /// Only right-button presses count: the item becomes selected, and the event is marked
        /// handled so no further mouse-down processing runs for that click.
        /// </summary>
        public static void OnTreeViewItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = sender as Telerik.Windows.Controls.RadTreeViewItem;
            if (treeViewItem == null || e.RightButton != MouseButtonState.Pressed)
            {
                return;
            }
            treeViewItem.IsSelected = true;
            e.Handled = true;
        }

        /// <summary>
        /// Builds the drag data from the tree's selected node; when no node is a TaxonomyNodeBase,
        /// the payload and drag visual both carry null.
        /// </summary>
        internal void OnDragInitialized(object s, DragInitializeEventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            if (e.OriginalSource != null)
            {
                e.AllowedEffects = DragDropEffects.All;

                var dragItem = GetDragPayload();

                var dragItemPayload = DragDropPayloadManager.GeneratePayload(null);
                // Stored under TaxonomyViewDragItem.Key so OnDragOver and drop targets can pull it
                // back out with the same key.
                dragItemPayload.SetData(TaxonomyViewDragItem.Key, dragItem);
                e.Data = dragItemPayload;
                e.DragVisual = new ContentControl
                {
                    Content = dragItem,
                    ContentTemplate = Application.Current.Resources["DTDragTemplate"] as DataTemplate
                };
                // Places the drag visual 16 pixels right and 16 pixels down from the point where
                // the drag started.
                e.DragVisualOffset = e.RelativeStartPoint + new Vector(16, 16);
            }
            sw.Stop();

            Log.DebugFormat("OnDragInitialized() : {0}ms", sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// On every drag-over, the payload's cue text and cue action are reset, and the allowed
        /// effect is forced to Copy.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            var dragItem = DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;
            if (dragItem != null)
            {
                dragItem.DragCueText = string.Empty;
                dragItem.DragCueAction = TaxonomyViewDragCueAction.NotSet;
            }
            e.Effects = DragDropEffects.Copy;
            e.Handled = true;

            sw.Stop();

            Log.DebugFormat("OnDragOver() : {0}ms", sw.ElapsedMilliseconds);
        }

        private TaxonomyViewDragItem GetDragPayload()
        {
            // The drag carries whatever is selected; the right-click handler above keeps that
            // selection in line with the clicked item.
            var taxonomyNode = DataTagsPanelView_TaxonomyTree.SelectedItem as TaxonomyNodeBase;
            if (taxonomyNode == null)
            {
                return null;
            }

            Log.InfoFormat("Drag started with tag of type {0} from Data Tags panel", taxonomyNode.Type);

            return new TaxonomyViewDragItem
            {
                PrimaryTag = taxonomyNode,
                SecondaryTags = string.Empty,
                TargetPeriod = _avm.GetPeriodReference(taxonomyNode.PeriodType, taxonomyNode.LabelType),
                UpdateValue = !_dtpvm.IsDataAdaptorValueUpdatingDisabled
            };
        }

        #region -- event handlers --

        private void SelectAddress(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            tb?.SelectAll();
        }

        /// <summary>
        /// When the box does not yet have keyboard focus, the click is swallowed and focus is set
        /// in code, so the click cannot move the caret or undo a select-all done on focus.
        /// </summary>
        private void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }

            if (tb.IsKeyboardFocusWithin)
            {
                return;
            }

            e.Handled = true;
            tb.Focus();
        }
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            _dtpvm.SearchText = TaxonomyView_searchTextBox.Text;
            // The text is copied into the view model first, so the command's CanExecute check sees
            // the new search text.
            if (_dtpvm.SearchDataTagsCommand.CanExecute(null))
            {
                _dtpvm.SearchDataTagsCommand.Execute(null);
            }
        }

        private void SearchTextBox_Clear(object sender, RoutedEventArgs e)
        {
            _dtpvm.ClearDataTagsCommand.Execute(null);
        }

        #endregion

        #region -- event handlers --

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Other DataContext types are ignored, leaving earlier references unchanged.
            if (!(DataContext is DataTagsPanelViewModel dtpvm))
            {
                return;
            }

            _dtpvm = dtpvm;
            // The lambda reads SearchText from the view model when the event fires, not when it is
            // subscribed.
            _dtpvm.SetSearchText += (o, args) => SetSearchText(dtpvm.SearchText);
            _dtpvm.ExpandToDataTagsTreeNode += dtpvm_ExpandToDataTagsTreeNode;

            _avm = _container.Resolve<ApplicationMenuViewModel>();
        }

        private void dtpvm_ExpandToDataTagsTreeNode(object sender, ExpandToPrimaryTreeNodeEventArgs e)
        {
            // The path is brought into view first so its container exists; GetItemByPath returns
            // null when it still does not, and the node is then left unselected.
            DataTagsPanelView_TaxonomyTree.BringPathIntoView(e.path);
            Telerik.Windows.Controls.RadTreeViewItem rtvi = DataTagsPanelView_TaxonomyTree.GetItemByPath(e.path);
            if (rtvi == null)
            {
                return;
            }

            rtvi.Focus();
            rtvi.IsSelected = true;
        }
        #endregion

        private void SetSearchText(string textToSearch)
        {
            // Non-empty text switches the box to String input mode before writing the text; empty
            // text clears the box and puts it in Numeric mode.
            if (!string.IsNullOrEmpty(textToSearch))
            {
                TaxonomyView_searchTextBox.Text =  string.Empty;
                TaxonomyView_searchTextBox.InputMode = UIControls.InputMode.String;
                TaxonomyView_searchTextBox.Text = textToSearch;
            }
            else
            {
                TaxonomyView_searchTextBox.Text = string.Empty;
                TaxonomyView_searchTextBox.InputMode = UIControls.InputMode.Numeric;
                TaxonomyView_searchTextBox.Text = string.Empty;
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTaxonomyTreeSizes();
        }

        private void TaxonomyTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateTaxonomyTreeSizes();
        }

        private void UpdateTaxonomyTreeSizes()
        {
            // The tree gets the control's height minus the search grid and one extra pixel, e.g.
            // 500 minus (1 + 30) gives 469; nonpositive results are skipped so no negative height
            // is set.
            double height = this.ActualHeight - (1 + TaxonomyView_DataTags_SearchGrid.ActualHeight);
            double width = this.ActualWidth;
            if (height > 0)
            {
                DataTagsPanelView_TaxonomyTree.Height = height;
            }
            if (width > 0)
            {
                TaxonomyView_DataTags_SearchGrid.Width = width;
                DataTagsPanelView_TaxonomyTree.Width = width;
            }
        }
    }
}
