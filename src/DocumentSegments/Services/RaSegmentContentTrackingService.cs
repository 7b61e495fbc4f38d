/*
 * Attaches content and change-tracking children to the segment view-model tree of the current
 * document. Both public entry points reject documents flagged IsDPMDocument, then flatten the
 * root's hierarchy depth-first through GetAllSegmentItems. AttachContentToSegments gives each
 * segment, but not folders, one content view model built by the factory from the segment's Id.
 * AttachTagsToSegments indexes every item, folders included, by Id and attaches tag anchors, XBRL
 * tags and footnotes grouped by their segment id, in that order. A group whose id matches no item
 * raises ArgumentException, and groups handled before it stay attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using DocumentSegments.ViewModels;
using EnsureThat;
using MoreLinq;
using Services.Contracts.CurrentDocument;

namespace DocumentSegments.Services
{
    internal class RaSegmentContentTrackingService : IRaSegmentContentTrackingService
    {
        public RaSegmentContentTrackingService(IRaSegmentContentViewModelFactory raSegmentContentViewModelFactory, ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(raSegmentContentViewModelFactory, nameof(raSegmentContentViewModelFactory)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _raSegmentContentViewModelFactory = raSegmentContentViewModelFactory;
            _currentDocumentService = currentDocumentService;
        }


        #region IRaSegmentContentTrackingService Members

        public void AttachContentToSegments(IRaSegmentHierarchyRootViewModel rootViewModel)
        {
            Ensure.That<IRaSegmentHierarchyRootViewModel>(rootViewModel, nameof(rootViewModel)).IsNotNull();

            // The document check runs before the tree is walked, so a rejected document gets
            // nothing attached.
            if (_currentDocumentService.CurrentDocument.IsDPMDocument)
            {
                throw new ArgumentException("Fixed Format Documents are not supported for content tracking.");
            }

            // OfType drops folder items, so folders get no content view model; ToList finishes the
            // lazy recursive query before any child is attached.
            var segmentViewModels = GetAllSegmentItems(rootViewModel.Children).OfType<IRaSegmentViewModel>().ToList();
            foreach (var segmentViewModel in segmentViewModels)
            {
                AttachContentToSegment(segmentViewModel);
            }
        }

        public void AttachContentToSegment(IRaSegmentItemViewModel segmentViewModel)
        {
            // Attaches exactly one new content view model per call, so calling it twice for the
            // same segment attaches two.
            Ensure.That<IRaSegmentItemViewModel>(segmentViewModel, nameof(segmentViewModel)).IsNotNull();

            IRaSegmentContentViewModel raSegmentContentViewModel = _raSegmentContentViewModelFactory.CreateSegmentContentViewModel(segmentViewModel.Id);
            segmentViewModel.AttachChild(raSegmentContentViewModel);
        }

        public void AttachTagsToSegments(IRaSegmentHierarchyRootViewModel rootViewModel)
        {
            if (_currentDocumentService.CurrentDocument.IsDPMDocument)
            {
                throw new ArgumentException("Fixed Format Documents are not supported for content tracking.");
            }

            // ToDictionary throws ArgumentException if two items share an Id; folders are
            // included, so tags grouped under a folder's id find it.
            var segmentItemsById = GetAllSegmentItems(rootViewModel.Children).ToDictionary(si => si.Id);

            // The order of these three calls sets the order in which anchors, tags and footnotes
            // are added to each item.
            AttachToSegmentItem(GetSegmentItemIdWithTagAnchorsGroups(), segmentItemsById);
            AttachToSegmentItem(GetSegmentItemIdWithTagsGroups(), segmentItemsById);
            AttachToSegmentItem(GetSegmentItemIdWithFootnotesGroups(), segmentItemsById);
        }

        #endregion


        #region Implementation
        /// <summary>
        /// Produces a pre-order walk where each folder comes before its descendants; for root
        /// children [F(A, B), C] the result is F, A, B, C.
        /// </summary>
        private static IEnumerable<IRaSegmentItemViewModel> GetAllSegmentItems(IEnumerable<IRaSegmentItemViewModel> segmentItems)
        {
            return segmentItems.SelectMany(si => si is IRaSegmentFolderViewModel folderVM ?
                                                 si.Yield().Concat(GetAllSegmentItems(folderVM.Children)) :
                                                 si.Yield());
        }

        /// <summary>
        /// Each group's Key is the id of the segment item that receives every member of the group.
        /// </summary>
        private static void AttachToSegmentItem(IEnumerable<IGrouping<Guid, IChangeTrackingViewModel>> segmentItemIdWithChildrenGroups,
                                                IDictionary<Guid, IRaSegmentItemViewModel> segmentItemById)
        {
            foreach (var childrenGroupById in segmentItemIdWithChildrenGroups)
            {
                AttachToSegmentItem(children: childrenGroupById, segmentItem: FindSegmentItem(segmentItemById, childrenGroupById.Key));
            }
        }

        private static void AttachToSegmentItem(IEnumerable<IChangeTrackingViewModel> children, IChangeTrackerOwner segmentItem)
        {
            foreach (var tag in children)
            {
                segmentItem.AttachChild(tag);
            }
        }

        /// <summary>
        /// Turns a missing key into an ArgumentException that names the id, instead of the
        /// dictionary's own KeyNotFoundException.
        /// </summary>
        private static IRaSegmentItemViewModel FindSegmentItem(IDictionary<Guid, IRaSegmentItemViewModel> segmentItemById, Guid segmentItemId)
        {
            if (!segmentItemById.TryGetValue(segmentItemId, out IRaSegmentItemViewModel segmentItem))
            {
                throw new ArgumentException($"Segment item with id = {segmentItemId} was not found.");
            }

            return segmentItem;
        }

        private IEnumerable<IGrouping<Guid, IChangeTrackingViewModel>> GetSegmentItemIdWithTagAnchorsGroups()
        {
            return _currentDocumentService.CurrentDocument.TagAnchors.Items
                                          .GroupBy(ta => ta.DocumentSegmentId);
        }

        private IEnumerable<IGrouping<Guid, IChangeTrackingViewModel>> GetSegmentItemIdWithTagsGroups()
        {
            return _currentDocumentService.CurrentDocument.XbrlTags.Items
                                          .GroupBy(t => t.DocumentSegmentId);
        }

        /// <summary>
        /// Footnotes are grouped by SegmentId, while tags and tag anchors use DocumentSegmentId.
        /// </summary>
        private IEnumerable<IGrouping<Guid, IChangeTrackingViewModel>> GetSegmentItemIdWithFootnotesGroups()
        {
            return _currentDocumentService.CurrentDocument.XbrlFootnotes.Items
                                          .GroupBy(f=>f.SegmentId);
        }
        #endregion


        #region Private Members
        private readonly IRaSegmentContentViewModelFactory _raSegmentContentViewModelFactory;
        private readonly ICurrentDocumentService _currentDocumentService;
        #endregion
    }
}
