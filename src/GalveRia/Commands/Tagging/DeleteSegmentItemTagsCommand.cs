/*
 * Removes the tags held by the tag anchor of the current hierarchy item, as a synchronous command.
 * The command is enabled only when the current document is neither a DPM document nor
 * template-based and has an anchor for that item. On execution it finds the anchor, reads the XBRL
 * tags the anchor references, and removes the anchor's tags from the repositories. It then passes
 * the tags it read to the mapping service for taxonomy node removal. The constructor rejects null
 * dependencies.
 */
using GalveRia.Commands.Contracts;
using Common;
using Common.Commands;
using Data;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using System;
using System.Diagnostics.CodeAnalysis;

using EnsureThat;
using Common.Extensions;
using Tagging.Contracts;
using Tagging.Contracts.TaxonomyExtension;

namespace GalveRia.Commands.Tagging
{
	[ExcludeFromCodeCoverage]
	internal sealed class DeleteSegmentItemTagsCommand : AsyncRelayCommand, IDeleteSegmentItemTagsCommand
	{
		#region Constructor

		public DeleteSegmentItemTagsCommand(
			ICurrentDocumentService currentDocumentService,
			ISegmentItemTagRemovalService segmentItemTagRemovalService,
			ICoreToExtensionTaxonomyNodeMappingService coreToExtensionTaxonomyNodeMappingService)
		{
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			Ensure.That(segmentItemTagRemovalService, nameof(segmentItemTagRemovalService)).IsNotNull();
			Ensure.That(coreToExtensionTaxonomyNodeMappingService, nameof(coreToExtensionTaxonomyNodeMappingService)).IsNotNull();

			_currentDocumentService = currentDocumentService;
			_segmentItemTagRemovalService = segmentItemTagRemovalService;
			_coreToExtensionTaxonomyNodeMappingService = coreToExtensionTaxonomyNodeMappingService;
			this.InitializeDelegates(DoDeleteSegmentItemTags, CanDeleteSegmentItemTags);
		}

		#endregion

		#region Methods

		#region Private Methods

		private void DoDeleteSegmentItemTags()
		{
			var document = _currentDocumentService.CurrentDocument;
			// Throws InvalidOperationException when no anchor exists; CanDeleteSegmentItemTags
			// checks for the same anchor, so this is reached only if the document changes between
			// the check and the call.
			var tagAnchor = GetTagAnchorAssociatedWithCurrentHierarchyItem(_currentDocumentService.CurrentHierarchyItemId);
			// Reads the XBRL tags by the anchor's tag list before the repository removal runs,
			// so the lookup goes by the anchor's state at that point.
			var xbrlTags = document.XbrlTags.GetTags(tagAnchor.Tags);
			_segmentItemTagRemovalService.RemoveFromRepositories(document, tagAnchor, tagAnchor.Tags.ToReadOnly());
			// Uses the tags read before the removal, because the anchor's tag list is passed to
			// the removal service first.
			_coreToExtensionTaxonomyNodeMappingService.TryRemoveTaxonomyNodes(xbrlTags);
		}

		[SuppressMessage("Minor Code Smell", "S1067:Expressions should not be too complex",
			Justification = "The analyzer does not like operator ? and ==. The former will be issue S3358 once fixed. The latter issue is only because of a bug in Sonarqube (OpenClover plugin not taken into account).")]
		private bool CanDeleteSegmentItemTags()
		{
			// The lifted ! maps a null document to null, and null == true is false, so a missing
			// document disables the command; a document with IsDPMDocument false gives !false ==
			// true, which is true. Short-circuiting skips the anchor lookup when there is no
			// document.
			return !_currentDocumentService.CurrentDocument?.IsDPMDocument == true
				&& !_currentDocumentService.CurrentDocument?.IsBasedOnTemplate == true
				&& TryGetTagAnchorAssociatedWithCurrentHierarchyItem(_currentDocumentService.CurrentHierarchyItemId) != null;
		}

		private ITagAnchor GetTagAnchorAssociatedWithCurrentHierarchyItem(Guid currentHierarchyItemId)
		{
			return TryGetTagAnchorAssociatedWithCurrentHierarchyItem(currentHierarchyItemId)
				?? throw new InvalidOperationException($"Tag anchor was not found for segment item: {currentHierarchyItemId}");
		}

		private ITagAnchor TryGetTagAnchorAssociatedWithCurrentHierarchyItem(Guid currentHierarchyItemId)
		{
			// Anchors are keyed by the Guid's default string form (hyphenated lowercase digits),
			// so ids must be stored in that format to be found.
			return _currentDocumentService.CurrentDocument.TagAnchors.TryFind(currentHierarchyItemId.ToString());
		}

		#endregion

		#endregion

		#region Fields

		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly ISegmentItemTagRemovalService _segmentItemTagRemovalService;
		private readonly ICoreToExtensionTaxonomyNodeMappingService _coreToExtensionTaxonomyNodeMappingService;

		#endregion
	}
}
