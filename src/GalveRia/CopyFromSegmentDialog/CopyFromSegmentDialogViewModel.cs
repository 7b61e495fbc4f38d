/*
 * Builds, once when the dialog opens, the list of segments a user can copy from, and holds the
 * user's choice. The constructor takes every segment of the current document and asks the
 * hierarchy service for each one's type and full name. It keeps only sections other than the
 * current segment and sorts them by full path. SelectedSegment stores the choice through the base
 * class's SetValue.
 */
using System;
using System.Collections.ObjectModel;

using Common;
using Common.Helpers;
using Common.Interaction;
using Data;
using Data.DocumentSegments;
using Data.Extensions;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using EnsureThat;
using JetBrains.Annotations;
using Services.Contracts.CurrentDocument;

namespace GalveRia.CopyFromSegmentDialog
{
    internal sealed class CopyFromSegmentDialogViewModel : ConfirmationDialogViewModelBase
    {
        private CopyFromSegmentModel _selectedSegment;

        public CopyFromSegmentDialogViewModel([NotNull] ICurrentDocumentService currentDocumentService, [NotNull] IRaSegmentHierarchyService raSegmentHierarchyService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(raSegmentHierarchyService, nameof(raSegmentHierarchyService)).IsNotNull();

            var currentDocument = currentDocumentService.CurrentDocument;

            var segments = currentDocument.DocumentSegments.GetAllSegments();
            foreach (var segment in segments)
            {
                var newContent = segment.NewContent;
                var segmentId = segment.SegmentId;

                // Two service queries run for every segment, including those skipped below.
                var segmentType = raSegmentHierarchyService.Execute(new GetSegmentTypeQuery(currentDocument.Id, segmentId));
                var fullPath = raSegmentHierarchyService.Execute(new GetSegmentItemFullNameQuery(currentDocument.Id, segmentId));

                // Reference equality leaves out only the very segment object that is current.
                if (segmentType.IsSection() && !ReferenceEquals(segment, currentDocument.CurrentSegment))
                {
                    Segments.Add(new CopyFromSegmentModel(newContent, segmentType, fullPath));
                }
            }

            // Ordered by FullPath with culture-sensitive string.Compare; a null FullPath sorts
            // first.
            Segments.Sort((x, y) => string.Compare(x.FullPath, y.FullPath));
        }

        /// <summary>
        /// Filled only in the constructor, so later changes to the document are not reflected.
        /// </summary>
        public ObservableCollection<CopyFromSegmentModel> Segments { get; } = new ObservableCollection<CopyFromSegmentModel>();

        public CopyFromSegmentModel SelectedSegment
        {
            get => _selectedSegment;
            set => SetValue(ref _selectedSegment, value);
        }
    }
}
