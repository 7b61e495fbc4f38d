/*
 * Deletes XBRL tags from the current document, and optionally their emptied tag anchors and
 * bookmarks, either for given display items or for the anchor bookmarks in the editor selection.
 * Execute first rejects input that involves tuples. It then packs the affected anchors, bookmark
 * names and tags into a TagAnchorRemovalDataContainer and shows a confirmation prompt built from
 * that container's counts. Once the user confirms, removal runs anchor by anchor: tags and
 * footnotes first, then the anchor and its bookmark when the chosen target allows it. After that,
 * unused taxonomy references are pruned on a worker task, and the editor, links and anchor data
 * types are refreshed.
 */
namespace GalveRia.Commands.Tagging
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Threading.Tasks;

   using Common;
   using Common.Commands;
   using Common.DevExpressExtensions;
   using Common.Extensions;

   using Data;
   using Data.Enums;
   using Data.Interfaces;

   using DeleteTagsPrompt;

   using EnsureThat;

   using global::Tagging.Contracts.TaxonomyExtension;

   using Models;

   using Prism.Interactivity.InteractionRequest;
   using Prism.Logging;

   using GalveRia.Properties;

   using Services.Application.Contracts;
   using Services.Application.Contracts.MessageService;
   using Services.Contracts.CurrentDocument;
   using Services.Contracts.Taxonomy;
   using Services.Contracts.Tagging;
   using Services.Presentation.Contracts;

   using DevExpress.XtraRichEdit.API.Native;

   using Calculations.Contracts.Services;

   internal sealed class DeleteSelectedTagsCommand : AsyncRelayCommand<IEnumerable<IXbrlDisplayItem>>, IDeleteSelectedTagsCommand
   {
      private readonly IMessageService _messageService;

      private readonly IBusyService _busyService;

      private readonly ApplicationMenuViewModel _avm;

      private readonly ITaxonomyService _taxonomyService;

      private readonly IDocumentEditorState _documentEditorState;

      private readonly ITagDataComplexTypeResolver _tagDataComplexTypeResolver;

      private readonly ICurrentDocumentService _currentDocumentService;
      private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;

      private readonly IInteractionDialogService _interactionDialogService;
      private readonly Func<DeleteTagsPromptParams, DeleteTagsPromptViewModel> _deleteTagsPromptViewModelFactory;

      private readonly ICoreToExtensionTaxonomyNodeMappingService _coreToExtensionTaxonomyNodeMappingService;

      private readonly IExtensionCalculationNodeRemovalService _extensionCalculationNodeRemovalService;

      private readonly ILoggerFacade _logger;

      public DeleteSelectedTagsCommand(
         IMessageService messageService,
         IBusyService busyService,
         ApplicationMenuViewModel avm,
         ITaxonomyService taxonomyService,
         IDocumentEditorState documentEditorState,
         ITagDataComplexTypeResolver tagDataComplexTypeResolver,
         ICurrentDocumentService currentDocumentService,
         INewCurrentDocumentEditorService currentDocumentEditorService,
         IInteractionDialogService interactionDialogService,
         Func<DeleteTagsPromptParams, DeleteTagsPromptViewModel> deleteTagsPromptViewModelFactory,
         ICoreToExtensionTaxonomyNodeMappingService coreToExtensionTaxonomyNodeMappingService,
         IExtensionCalculationNodeRemovalService extensionCalculationNodeRemovalService,
         ILoggerFacade logger)
      {
         Ensure.That(messageService, nameof(messageService)).IsNotNull();
         Ensure.That(busyService, nameof(busyService)).IsNotNull();
         Ensure.That(avm, nameof(avm)).IsNotNull();
         Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
         Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
         Ensure.That(tagDataComplexTypeResolver, nameof(tagDataComplexTypeResolver)).IsNotNull();
         Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
         Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
         Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
         Ensure.That(deleteTagsPromptViewModelFactory, nameof(deleteTagsPromptViewModelFactory)).IsNotNull();
         Ensure.That(coreToExtensionTaxonomyNodeMappingService, nameof(coreToExtensionTaxonomyNodeMappingService)).IsNotNull();
         Ensure.That(extensionCalculationNodeRemovalService, nameof(extensionCalculationNodeRemovalService)).IsNotNull();
         Ensure.That(logger, nameof(logger)).IsNotNull();

         _messageService = messageService;
         _busyService = busyService;
         _avm = avm;
         _taxonomyService = taxonomyService;
         _documentEditorState = documentEditorState;
         _tagDataComplexTypeResolver = tagDataComplexTypeResolver;
         _currentDocumentService = currentDocumentService;
         _currentDocumentEditorService = currentDocumentEditorService;
         _interactionDialogService = interactionDialogService;
         _deleteTagsPromptViewModelFactory = deleteTagsPromptViewModelFactory;
         _coreToExtensionTaxonomyNodeMappingService = coreToExtensionTaxonomyNodeMappingService;
         _extensionCalculationNodeRemovalService = extensionCalculationNodeRemovalService;
         _logger = logger;

         // Wires the relay command so that its parameter goes to DoDeleteSelectedTags and its
         // CanExecute goes to CanDeleteSelectedTags.
         InitializeDelegates(DoDeleteSelectedTags, CanDeleteSelectedTags);
      }

      /// <summary>
      /// A null tagDisplayItems means the editor selection decides which anchors are affected;
      /// otherwise only the given items are used. tagDeletionTarget only preselects the prompt, and
      /// the target read back from the prompt view model after confirmation is the one applied.
      /// </summary>
      public void Execute(IReadOnlyCollection<IXbrlDisplayItem> tagDisplayItems, TagDeletionTarget tagDeletionTarget)
      {
         if (DoContainTuple(tagDisplayItems))
         {
            ShowTupleErrorMessage();
            return;
         }

         // This second tuple check uses the container's flag, which is resolved from anchors and
         // their tags, so it also covers the selection path, where no display items exist for the
         // first check.
         var container = CreateTagAnchorRelatedDataContainer(tagDisplayItems, _currentDocumentService.CurrentDocument);
         if (container.DoesContainTagHavingTupleRef)
         {
            ShowTupleErrorMessage();
            return;
         }

         // Bulk change events stay suspended while the prompt is raised and are resumed after the
         // busy token is disposed.
         _avm.SuspendBulkChangeEvents();
         using (_busyService.GetBusyStateToken("MainBusyState", null))
         {
            GetDeleteTagsPromptDialogRequest().Raise(
               new Confirmation
               {
                  Title = Resources.DeleteTagsPromptDialogCaption,
                  Content = CreateDeleteTagsPromptViewModel(tagDeletionTarget, container)
               },
               async confirmation =>
               {
                  // Cancelling the prompt leaves the document untouched.
                  if (!confirmation.Confirmed)
                  {
                     return;
                  }

                  // The cast relies on Content still being the view model created for this prompt,
                  // whose TagDeletionTarget the user may have changed.
                  await DeleteTagAnchorRelatedDataAsync(
                     _currentDocumentService.CurrentDocument,
                     container,
                     ((DeleteTagsPromptViewModel)confirmation.Content).TagDeletionTarget);
               });
         }

         _avm.ResumeBulkChangeEvents();
      }

      private void DoDeleteSelectedTags(IEnumerable<IXbrlDisplayItem> tagDisplayItems)
      {
         // ToReadOnly is applied through ?. so a null parameter stays null, which switches Execute
         // to the selection path.
         Execute(tagDisplayItems?.ToReadOnly(), TagDeletionTarget.Tags);
      }

      private bool CanDeleteSelectedTags(IEnumerable<IXbrlDisplayItem> tagDisplayItems)
      {
         // Enabled only with an open document, an editable current segment and a suitable editor
         // selection. The && chain short-circuits, so the editor is not queried without a
         // document. Without a parameter, at least one anchor bookmark must be selected; otherwise
         // at least one item must be an XbrlTagData.
         return _currentDocumentService.CurrentDocument != null &&
                _documentEditorState.IsCurrentSegmentEditable &&
                _currentDocumentEditorService.CurrentDocumentEditor.IsSuitableSelection() &&
                (tagDisplayItems == null ? GetSelectedAnchorBookmarks(_currentDocumentEditorService.CurrentDocumentEditor.Document).Any() : tagDisplayItems.Any(t => t is XbrlTagData));
      }

      private static bool DoContainTuple(IEnumerable<IXbrlDisplayItem> tagDisplayItems)
      {
         // Null input counts as containing no tuple, so the selection path passes here and relies
         // on the container's own tuple flag.
         return tagDisplayItems != null && tagDisplayItems.OfType<IXbrlTuple>().Any();
      }

      private TagAnchorRemovalDataContainer CreateTagAnchorRelatedDataContainer(IReadOnlyCollection<IXbrlDisplayItem> tagDisplayItems, IRatDocument document)
      {
         return tagDisplayItems != null ?
                   CreateTagAnchorRemovalDataContainerBasedOnCurrentTags(tagDisplayItems, document) :
                   CreateTagAnchorRemovalDataContainerBasedOnSelection(document);
      }

      private TagAnchorRemovalDataContainer CreateTagAnchorRemovalDataContainerBasedOnSelection(IRatDocument document)
      {
         return new TagAnchorRemovalDataContainer(CreateTagAnchorRemovalDataItemsBasedOnSelection(document));
      }

      private IEnumerable<TagAnchorRemovalData> CreateTagAnchorRemovalDataItemsBasedOnSelection(IRatDocument document)
      {
         // For each selected anchor bookmark, the anchor is looked up by the id the bookmark
         // carries and all of that anchor's tags are taken, with no data-object filter. The
         // sequence is lazy and is evaluated when the container consumes it.
         return
            GetSelectedAnchorBookmarks(_currentDocumentEditorService.CurrentDocumentEditor.Document)
               .Select(ab => (anchorBookmark: ab, anchor: document.TagAnchors.Find(ab.GetTagAnchorId())))
               .Select(x => new TagAnchorRemovalData(x.anchorBookmark.Name, x.anchor, document.XbrlTags.GetTags(x.anchor.Tags)));
      }

      private static IEnumerable<Bookmark> GetSelectedAnchorBookmarks(Document document)
      {
         // Collects bookmarks from every merged selection range and keeps only anchor bookmarks; a
         // null editor document yields an empty sequence instead of throwing.
         return document?.GetMergedSelectionRanges().SelectMany(sr => document.Bookmarks.Get(sr).Where(b => b.IsAnchorBookmark())) ?? Enumerable.Empty<Bookmark>();
      }

      private static IEnumerable<DataTagAnnotationRangeStart> GetSelectedPairedTagAnnotationRangeStarts(IRatDocument document)
      {
         // Returns the start markers of data-tag annotation pairs that fall in the current
         // segment's selection.
         return document.CurrentSegment.Content.GetSelectedAnnotationPairs<DataTagAnnotationRangeStart>();
      }

      private TagAnchorRemovalDataContainer CreateTagAnchorRemovalDataContainerBasedOnCurrentTags(IEnumerable<IXbrlDisplayItem> tagDisplayItems, IRatDocument document)
      {
         return new TagAnchorRemovalDataContainer(CreateTagAnchorRemovalDataItemsBasedOnCurrentTags(tagDisplayItems, document));
      }

      private IEnumerable<TagAnchorRemovalData> CreateTagAnchorRemovalDataItemsBasedOnCurrentTags(IEnumerable<IXbrlDisplayItem> tagDisplayItems, IRatDocument document)
      {
         // The map is built on the first enumeration of this iterator; ToDictionary throws if two
         // anchor bookmarks carry the same anchor id.
         var tagAnchorBookmarksByAnchorId = _currentDocumentEditorService.CurrentDocumentEditor.Document.GetAllAnchorBookmarks().ToDictionary(b => b.GetTagAnchorId());
         // Produces one removal entry per anchor: items t1 and t2 on anchor A and t3 on anchor B
         // give two entries, A with t1 and t2, and B with t3. A missing bookmark gives a null
         // name. Tags with a blank ElementName are left out, so data objects stay on the anchor.
         foreach (var tags in tagDisplayItems.GroupBy(t => t.AnchorRef))
         {
            yield return new TagAnchorRemovalData(
               tagAnchorBookmarksByAnchorId.TryGetValue(tags.Key)?.Name,
               document.TagAnchors.Find(tags.Key),
               tags.OfType<IXbrlTag>().Where(t => !IsDataObject(t)));
         }
      }

      private static IDictionary<string, DataTagAnnotationRangeStart> GetTagAnnotationRangeStartByTagAnchorId(IDocumentSegmentsContainer document)
      {
         // Maps each data-tag annotation start in the current segment by its AnchorRef; a repeated
         // AnchorRef makes ToDictionary throw.
         return document.CurrentSegment.Content.EnumerateChildrenOfType<DataTagAnnotationRangeStart>().ToDictionary(a => a.AnchorRef);
      }

      private void ShowTupleErrorMessage()
      {
         _messageService.ShowError(Resources.RemoveTagsCommandSelectionInGroupingMessage1 + Environment.NewLine +
                                   Resources.RemoveTagsCommandSelectionInGroupingMessage2);
      }

      private InteractionRequest<Confirmation> GetDeleteTagsPromptDialogRequest()
      {
         return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("DeleteTagsPromptDialog");
      }

      private DeleteTagsPromptViewModel CreateDeleteTagsPromptViewModel(
         TagDeletionTarget tagDeletionTarget,
         TagAnchorRemovalDataContainer container)
      {
         // The prompt receives only the preselected target and the anchor and tag counts, not the
         // items themselves.
         var viewModelParams = new DeleteTagsPromptParams(tagDeletionTarget, container.TagAnchorCount, container.XbrlTagCount);
         return _deleteTagsPromptViewModelFactory(viewModelParams);
      }

      private async Task DeleteTagAnchorRelatedDataAsync(IRatDocument document, TagAnchorRemovalDataContainer container, TagDeletionTarget tagDeletionTarget)
      {
         _logger.Info(tagDeletionTarget == TagDeletionTarget.Tags ? "Delete tags" : "Delete tags and data objects");
         // Per-anchor removal runs on the calling thread before the worker task starts.
         foreach (var tagAnchorRelatedData in container)
         {
            RemoveTagAnchorRelatedData(document, tagAnchorRelatedData, tagDeletionTarget);
         }

         // Taxonomy ids are checked only after every anchor has been processed, so a taxonomy
         // still used by a remaining tag is kept; the undo history is cleared in the same task.
         await Task.Run(() =>
         {
            RemoveUnusedTaxonomyReferences(document, container.TaxonomyIds);
            _avm.ClearUndoHistory();
         });

         // After the worker task completes, the document is marked dirty and the editor,
         // selection, data-object links and anchor data types are refreshed for the container's
         // anchors.
         document.IsDirty = true;

         _avm.NewEditor.Refresh();
         _avm.ForceSelectionChanged();
         _avm.LinkOrUnLinkSettingsOfDataObjects(RefreshLinksAutoBreakLinkOption.BreakLinksAutomatically, container.TagAnchors);
         _tagDataComplexTypeResolver.EnsureAnchorDataTypesAreValid(container.TagAnchors);
      }

      private void RemoveTagAnchorRelatedData(IRatDocument document, TagAnchorRemovalData tagAnchorRelatedData, TagDeletionTarget tagDeletionTarget)
      {
         var (bookmarkName, tagAnchor, tags) = tagAnchorRelatedData;

         RemoveTags(document, tags, tagAnchor);

         // An anchor and its bookmark are removed only in TagsAndDataObjects mode and only when no
         // tag id is left on the anchor; in Tags mode an emptied anchor stays. With explicit
         // items, data-object tags were filtered out, so an anchor holding one keeps that tag and
         // is not removed.
         if (!tagAnchor.Tags.Any() && tagDeletionTarget == TagDeletionTarget.TagsAndDataObjects)
         {
            document.TagAnchors.Remove(tagAnchor);
            document.TagAnchors.SaveChanges();

            // RemoveTagBookmark uses First, which throws when no editor bookmark has this name.
            RemoveTagBookmark(bookmarkName, tagAnchor.DocumentSegmentId);
         }

         // Styles are refreshed for the anchor whether or not it was removed.
         _avm.RefreshTagVisualStylesInternal(new List<string>{tagAnchor.Id});
      }

      private void RemoveTags(IRatDocument document, IReadOnlyCollection<IXbrlTag> tags, ITagAnchor tagAnchor)
      {
         // All tags are removed inside one tracked action on the anchor. The tag and footnote
         // collections are saved only after the loop, and calculation and taxonomy node cleanup
         // then receives the full list of removed tags.
         tagAnchor.PerformTrackedAction(ta =>
         {
            foreach (var tag in tags)
            {
               RemoveTag(document, tag, ta);
               _logger.Info("Tag " + tag.FactName + " deleted.");
            }
         });

         document.XbrlTags.SaveChanges();
         document.XbrlFootnotes.SaveChanges();

         _extensionCalculationNodeRemovalService.RemoveCalculationNodesIfNeeded(document, tags);
         _coreToExtensionTaxonomyNodeMappingService.TryRemoveTaxonomyNodes(tags);
      }

      private static void RemoveTag(IRatDocument document, IXbrlTag tag, ITagAnchor tagAnchor)
      {
         document.XbrlTags.Remove(tag);

         // The footnote is removed only when FootnoteId holds a value. The tag id is then dropped
         // from the anchor, which the emptiness check in RemoveTagAnchorRelatedData depends on.
         tag.FootnoteId.MatchExec(fi => document.XbrlFootnotes.Remove(fi));
         tagAnchor.Tags.Remove(tag.Id);
      }

      private void RemoveTagBookmark(string bookmarkName, Guid segmentId)
      {
         // The bookmark is removed both from the editor's document and from the current document's
         // anchor bookmark list, where it is keyed by name and segment id.
         var document = _currentDocumentEditorService.CurrentDocumentEditor.Document;
         document.Bookmarks.Remove(document.Bookmarks.First(b => b.Name == bookmarkName));
         _currentDocumentService.CurrentDocument.AnchorBookmarks.Remove(bookmarkName, segmentId);
      }

      private void RemoveUnusedTaxonomyReferences(IRatDocument document, IEnumerable<string> taxonomyIds)
      {
         // With no taxonomy reference at all, there is nothing to prune.
         if (!document.TaxonomyReferences.GetAllTaxonomies().Any())
         {
            return;
         }

         // Only ids gathered by the container are checked. For example, with ids X and Y where
         // only X is still used, X stays and Y is removed.
         foreach (var ti in taxonomyIds.Where(ti => !_taxonomyService.IsTaxonomyUsed(document, ti)))
         {
            document.TaxonomyReferences.Remove(ti);
         }
      }

      internal static bool IsDataObject(IXbrlTag tag)
      {
         // A tag whose ElementName is null, empty or whitespace, such as "" or "  ", counts as a
         // data object.
         return string.IsNullOrWhiteSpace(tag.ElementName);
      }
   }
}
