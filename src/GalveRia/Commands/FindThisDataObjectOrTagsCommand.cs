/*
 * Opens the Tags pane and selects the rows belonging to the tag annotations around the caret in
 * the current document. CanExecute enables the command only when an annotation contains the caret
 * or the position just before it. Execute moves focus to the Tags pane and subscribes to its
 * TagsPaneLoaded event; the selection happens in the handler. The handler picks the tags grid or
 * the container grid, depending on which view the pane has enabled. The application menu and Tags
 * pane view models are resolved once and shared by all three steps.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using log4net;

using Unity;

using Common.ViewModelInfrastructure;
using Data;
using Data.Extensions;
using Data.Interfaces;
using GalveRia.TaggingInfrastructure;
using GalveRia.TagsPaneView;

using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Telerik.Windows.Documents;

namespace GalveRia.Commands
{
    public class FindThisDataObjectOrTagsCommand: Command
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FindThisDataObjectOrTagsCommand));
        /// <summary>
        /// Kept only to resolve the two view models in the constructor.
        /// </summary>
        private IUnityContainer _container;
        private ApplicationMenuViewModel _avm;
        private TagsPaneViewModel _tvm;

        public FindThisDataObjectOrTagsCommand(IUnityContainer container)
        {
            this._container = container;
            this._avm = this._container.Resolve<ApplicationMenuViewModel>();
            this._tvm = this._container.Resolve<TagsPaneViewModel>();
        }

        public override bool CanExecute(object parameter)
        {
            var canExecute = false;
            var ratDocument = this._avm.CurrentDocument;
            if (!this._avm.IsInWindowClosingProcess && ratDocument != null)
            {
                // The flag passed as false is handed on unchanged, for the caret position only.
                var containingAnnotation = TaggingHelper.GetContainingAnnotation(ratDocument.CurrentSegment.Content, false, ratDocument.CurrentSegment.Content.CaretPosition);
                canExecute = containingAnnotation != null;
                if (!canExecute)
                {
                    // When the caret sits just after an annotation's last character, the caret
                    // position is outside it, so the position one step back is tried as well.
                    DocumentPosition docPos = new DocumentPosition(ratDocument.CurrentSegment.Content.CaretPosition);
                    docPos.MoveToPrevious();
                    canExecute = TaggingHelper.GetContainingAnnotation(ratDocument.CurrentSegment.Content, false, docPos) != null;
                }
            }

            return canExecute;
        }

        public override void Execute(object parameter)
        {
            _log.Info("Find specific data object or tag in Tags pane.");
            this._avm.SetFocusCommand.Execute("Tag");
            // Selection is deferred until the pane raises TagsPaneLoaded, because its grids may
            // not hold rows until focus has switched to it. The weak subscription keeps the view
            // model from holding this command alive. Any handler from an earlier execute is
            // removed first, so only one is attached.
            System.Windows.WeakEventManager<TagsPaneViewModel, EventArgs>.RemoveHandler(this._tvm, "TagsPaneLoaded", this._tvm_TagsPaneLoaded);
            System.Windows.WeakEventManager<TagsPaneViewModel, EventArgs>.AddHandler(this._tvm, "TagsPaneLoaded", this._tvm_TagsPaneLoaded);
        }

        /// <summary>
        /// The handler stays subscribed after it runs, so any later TagsPaneLoaded raise repeats
        /// the selection for the caret position at that time.
        /// </summary>
        private void _tvm_TagsPaneLoaded(Object sender, EventArgs e)
        {
            var ratDocument = this._avm.CurrentDocument;
            // Only the caret position is used here, not the step-back position that CanExecute
            // also accepts.
            var annotations = TaggingHelper.GetContainingAnnotations(ratDocument.CurrentSegment.Content, ratDocument.CurrentSegment.Content.CaretPosition);
            // The pane shows either the tags view or the container view, and each has its own grid
            // and row type, so the matching is done twice.
            if (this._tvm.TagsViewEnabled)
            {
                this._tvm.TagsGridView.UnselectAll();
                var rows = new List<TagsPaneRowViewModel>();
                // The foreach casts each annotation to DataTagAnnotationRangeStart, and rows are
                // gathered for every nested annotation around the caret.
                foreach (DataTagAnnotationRangeStart s in annotations)
                {
                    // Tag rows are matched by their display item's AnchorRef, and rows with no
                    // display item are skipped.
                    rows.AddRange(_tvm.Rows.Where(ro => ro.DisplayItem != null && ro.DisplayItem.AnchorRef == s.AnchorRef).ToList());
                }

                if (rows != null && rows.Count > 0)
                {
                    this._tvm.TagsGridView.Select(rows);
                    // Send priority runs the scroll and focus synchronously, ahead of other queued
                    // dispatcher work. The grid scrolls to the first gathered row, which belongs
                    // to the first annotation returned.
                    this._tvm.TagsGridView.Dispatcher.Invoke(() =>
                    {
                        this._tvm.TagsGridView.ScrollIntoView(rows.First());
                        this._tvm.TagsGridView.Focus();
                    }, System.Windows.Threading.DispatcherPriority.Send);
                }
            }
            else
            {
                this._tvm.ContainerGridView.UnselectAll();
                var conRows = new List<TagsPaneContainerRowViewModel>();
                foreach (DataTagAnnotationRangeStart s in annotations)
                {
                    // Container rows are matched by the id of their tag anchor, not by a display
                    // item.
                    conRows.AddRange(_tvm.ContainerRows.Where(ro => ro.TagAnchor != null && ro.TagAnchor.Id == s.AnchorRef).ToList());
                }

                if (conRows != null && conRows.Count > 0)
                {
                    this._tvm.ContainerGridView.Select(conRows);
                    this._tvm.ContainerGridView.Dispatcher.Invoke(() =>
                    {
                        this._tvm.ContainerGridView.ScrollIntoView(conRows.First());
                        this._tvm.ContainerGridView.Focus();
                    }, System.Windows.Threading.DispatcherPriority.Send);
                }
            }
        }
    }
}
