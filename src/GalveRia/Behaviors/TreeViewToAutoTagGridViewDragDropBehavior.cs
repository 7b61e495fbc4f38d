/*
 * Lets taxonomy items dragged with a TaxonomyViewDragItem payload be dropped onto an auto-tag
 * grid. Row-level DragOver and DragLeave handlers record which row is under the pointer in
 * _dropItemIndex, the one piece of state they share with the grid-level handlers. Grid-level
 * DragOver sets the payload's cue action and text, and grid-level Drop either fills the recorded
 * row or appends a new one made by the pane view model. Grid handlers are added on attach, and
 * rows gain and lose their handlers as they load and unload.
 */
using System.Windows;
using EnsureThat;
using CommonServiceLocator;
using Common.Events;
using Data;
using GalveRia.PrimaryTagsHierarchyPane.Events;
using System.Windows.Interactivity;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.DragDrop;
using System.Linq;
using TaxonomyData;
using Tagging.Contracts;
using Services.Contracts.Validation;
using Data.Enums;
using GalveRia.AutoTagPane;
using GalveRia.Interfaces;
using System.Collections.Generic;
using GalveRia.Properties;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

namespace GalveRia.Behaviors
{
    internal sealed class TreeViewToAutoTagGridViewDragDropBehavior : Behavior<Telerik.Windows.Controls.RadGridView>
   {
      #region Private fields

      private readonly IValidationService _validationService;
      private readonly ITaxonomyViewModel _taxonomyViewModel;

      /// <summary>
      /// Position in ItemsSource of the row under the pointer; -1 means no row, so a drop appends a
      /// new row.
      /// </summary>
      private int _dropItemIndex = -1;

      #endregion //Private fields

      #region Constructors

      /// <summary>
      /// Services are resolved from the service locator when the behavior is constructed, so the
      /// locator must be configured before then.
      /// </summary>
      public TreeViewToAutoTagGridViewDragDropBehavior()
      {
         _validationService = ServiceLocator.Current.GetInstance<IValidationService>();
         _taxonomyViewModel = ServiceLocator.Current.GetInstance<ITaxonomyViewModel>();
      }

      #endregion // Constructors

      #region Overrides

      protected override void OnAttached()
      {
         Initialize();
      }

      protected override void OnDetaching()
      {
         CleanUp();
      }

      #endregion // Overrides

      #region Private methods

      private void Initialize()
      {
         // Removing before adding keeps a repeated Initialize from subscribing twice; removing a
         // handler that is not subscribed does nothing.
         AssociatedObject.RowLoaded -= OnRowLoaded;
         AssociatedObject.RowLoaded += OnRowLoaded;

         AssociatedObject.RowUnloaded -= OnRowUnloaded;
         AssociatedObject.RowUnloaded += OnRowUnloaded;

         UnsubscribeFromDragDropEvents();
         SubscribeToDragDropEvents();
      }

      #region Rows drag/drop methods

      private void OnRowLoaded(object sender, RowLoadedEventArgs e)
      {
         // Header and footer rows never take part; other non-GridViewRow rows become null and are
         // skipped in InitializeRowDragAndDrop.
         if (e.Row is GridViewHeaderRow || e.Row is GridViewFooterRow)
         {
            return;
         }

         var row = e.Row as GridViewRow;
         InitializeRowDragAndDrop(row);
      }

      private void InitializeRowDragAndDrop(GridViewRow row)
      {
         if (row == null)
         {
            return;
         }

         DragDropManager.RemoveDragOverHandler(row, OnRowDragOver);
         DragDropManager.AddDragOverHandler(row, OnRowDragOver);

         DragDropManager.RemoveDragLeaveHandler(row, OnRowDragLeave);
         DragDropManager.AddDragLeaveHandler(row, OnRowDragLeave);
      }

      private void OnRowDragOver(object sender, DragEventArgs e)
      {
         var targetRow = sender as GridViewRow;
         if (targetRow == null)
         {
            return;
         }

         var dragItem = DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;

         // Drags without a taxonomy payload, or with no allowed effect, leave the recorded row
         // unchanged.
         if (dragItem == null || e.Effects == DragDropEffects.None)
         {
            return;
         }

         if (e.Effects == DragDropEffects.None)
         {
            return;
         }

         // Uses the position of the row's data item in ItemsSource, which is -1 when that item is
         // not in the list.
         _dropItemIndex = ((System.Collections.IList)AssociatedObject.ItemsSource).IndexOf(targetRow.DataContext);
      }

      private void OnRowDragLeave(object sender, DragEventArgs e)
      {
         if(!(sender is GridViewRow))
         {
            return;
         }

         var dragItem = DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;

         if (dragItem == null || e.Effects == DragDropEffects.None)
         {
            return;
         }

         // Leaving a row clears the target, so a drop elsewhere on the grid adds a new row.
         _dropItemIndex = -1;
      }

      private void OnRowUnloaded(object sender, RowUnloadedEventArgs e)
      {
         if (e.Row is GridViewHeaderRow || e.Row is GridViewFooterRow)
         {
            return;
         }

         var row = e.Row as GridViewRow;

         CleanUpRowDragAndDrop(row);
      }

      #endregion

      #region Drag/drop grid methods

      private void UnsubscribeFromDragDropEvents()
      {
         DragDropManager.RemoveDropHandler(AssociatedObject, OnDrop);
         DragDropManager.RemoveDragOverHandler(AssociatedObject, OnDragOver);
      }

      private void OnDrop(object sender, DragEventArgs e)
      {
         // The target row is used by this drop only, whether or not it is taken, since a drop
         // raises no drag leave.
         var dropItemIndex = _dropItemIndex;
         _dropItemIndex = -1;

         var gridView = sender as Telerik.Windows.Controls.RadGridView;

         // Drops are handled only when the grid's DataContext is the auto-tag pane view model.
         var autoTagPaneModel = gridView?.DataContext as AutoTagPaneViewModel;

         if (autoTagPaneModel == null)
         {
            return;
         }

         var dragItem = DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;

         // A NotSet cue means OnDragOver refused this drag, so the drop is ignored.
         if (dragItem == null || dragItem.DragCueAction == TaxonomyViewDragCueAction.NotSet || e.Effects == DragDropEffects.None)
         {
            return;
         }

         var items = (IList<AutoTagRowViewModel>)gridView.ItemsSource;

         AutoTagRowViewModel row;

         // An index the list no longer covers, such as 5 when only 3 rows remain, is treated like
         // no target and appends a new row.
         if (dropItemIndex < 0 || dropItemIndex >= items.Count)
         {
            row = autoTagPaneModel.CreateNewRow();
            items.Add(row);
         }
         else
         {
            row = items[dropItemIndex];
         }

         if (row == null)
         {
            return;
         }

         // An existing label is kept and only a blank one is filled, while the node name is always
         // overwritten.
         if (string.IsNullOrEmpty(row.ReportLabel))
         {
            row.ReportLabel = dragItem.PrimaryTag.DisplayLabel;
         }

         row.TaxonomyNodeName = dragItem.PrimaryTag.Name;
      }

      private void OnDragOver(object sender, DragEventArgs e)
      {
         // Raised on every drag over the grid, before any payload check, so rejected drags raise
         // it too.
         DomainEvents.Raise(new ChangeExtendedTaxonomyHierarchyDragVisualContentRequestedEvent(e.Data, true));

         var gridView = sender as Telerik.Windows.Controls.RadGridView;

         if (!(DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) is TaxonomyViewDragItem dragItem) || e.Effects == DragDropEffects.None)
         {
            return;
         }

         var items = (IList<AutoTagRowViewModel>)gridView?.ItemsSource;

         if (items == null)
         {
            return;
         }

         if (!(dragItem.PrimaryTag is TaxonomyNodeSlim))
         {
            // Slim nodes skip this test. A full TaxonomyNode is refused when it is abstract or its
            // data type in the current taxonomy is not Numeric; the cue text is left as it was.
            if (dragItem.PrimaryTag is TaxonomyNode node && (node.IsAbstract || (_validationService.GetTagDataType(node.Type, _taxonomyViewModel.CurrentTaxonomy) != DataType.Numeric)))
            {
               dragItem.DragCueAction = TaxonomyViewDragCueAction.NotSet;
               return;
            }
         }

         // Labels are compared ignoring case, so "Revenue" and "revenue" count as a duplicate. A
         // row with a null ReportLabel never matches.
         if (!items.Any(r => string.Equals(r.ReportLabel, dragItem.PrimaryTag.DisplayLabel, System.StringComparison.InvariantCultureIgnoreCase)))
         {
            // Both branches allow the drop; only the cue text differs, applying to the row under
            // the pointer or adding a new row.
            if (_dropItemIndex >= 0)
            {
               dragItem.DragCueAction = TaxonomyViewDragCueAction.TagTableRow;
               dragItem.DragCueText = Resources.AutoTagPaneApplyTagToRowDragCueText;
            }
            else
            {
               dragItem.DragCueAction = TaxonomyViewDragCueAction.TagTableRow;
               dragItem.DragCueText = Resources.AutoTagPaneAddTagAsNewRowDragCueText;
            }
         }
         else
         {
            // A label already in the grid refuses the drop, and OnDrop then ignores it.
            dragItem.DragCueAction = TaxonomyViewDragCueAction.NotSet;
            dragItem.DragCueText = Resources.AutoTagPaneLabelExistDragCueText;
         }
      }

      private void SubscribeToDragDropEvents()
      {
         DragDropManager.AddDropHandler(AssociatedObject, OnDrop);
         DragDropManager.AddDragOverHandler(AssociatedObject, OnDragOver);
      }

      #endregion

      private void CleanUpRowDragAndDrop(GridViewRow row)
      {
         if (row == null)
         {
            return;
         }

         DragDropManager.RemoveDragOverHandler(row, OnRowDragOver);
         DragDropManager.RemoveDragLeaveHandler(row, OnRowDragLeave);
      }

      /// <summary>
      /// Row-level handlers are removed per row in CleanUpRowDragAndDrop as rows unload, not here.
      /// </summary>
      private void CleanUp()
      {
         AssociatedObject.RowLoaded -= OnRowLoaded;
         AssociatedObject.RowUnloaded -= OnRowUnloaded;

         UnsubscribeFromDragDropEvents();
      }

      #endregion //Private methods
   }
}
