/*
 * Prepares a document for export by assembling its segments into one document and handling two
 * problem outcomes. If every segment is suppressed, a warning is shown and null is returned. If
 * assembly reports orphaned tags, the user is asked whether to go on, and an error message per
 * associated tag is posted to the message panel either way. On OK the orphaned tags are deleted
 * and the document is returned; otherwise focus moves to the messages pane and null is returned.
 * Callers must treat null as "do not export".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Data;
using DocumentSegments.Services;
using DocumentSegments.Services.Models;
using EnsureThat;
using Services.Application.Contracts.MessageService;
using Services.Contracts.MessagePanel;
using Services.Export.Contracts;
using Services.Export.Properties;
using Services.Tagging;

namespace Services.Export
{
  internal sealed class DocumentExportAssemblyService : IDocumentExportAssemblyService
  {
    private readonly ISegmentTagsSynchronizationService _segmentTagsSynchronizationService;
    private readonly IDocumentAssemblyService _documentAssemblyService;
    private readonly IMessageService _messageService;
    private readonly IMessagePanel _messagePanel;
    private readonly IContext _context;

    public DocumentExportAssemblyService(
      ISegmentTagsSynchronizationService segmentTagsSynchronizationService,
      IDocumentAssemblyService documentAssemblyService,
      IMessageService messageService,
      IMessagePanel messagePanel,
      IContext context)
    {
      Ensure.That(segmentTagsSynchronizationService, nameof(segmentTagsSynchronizationService)).IsNotNull();
      Ensure.That(documentAssemblyService, nameof(documentAssemblyService)).IsNotNull();
      Ensure.That(messageService, nameof(messageService)).IsNotNull();
      Ensure.That(messagePanel, nameof(messagePanel)).IsNotNull();
      Ensure.That(context, nameof(context)).IsNotNull();

      _segmentTagsSynchronizationService = segmentTagsSynchronizationService;
      _documentAssemblyService = documentAssemblyService;
      _messageService = messageService;
      _messagePanel = messagePanel;
      _context = context;
    }

    public async Task<IRatDocument> TryAssembleDocumentToExportAsync(IRatDocument document, bool shouldShowHiddenSectionContent = false)
    {
      // Selections belong to the UI-bound content, so they are cleared through the context before
      // anything else reads the segment.
      _context.Invoke(() =>
      {
        document.CurrentSegment.NewContent.Selections.Clear();
      });

      // Runs before assembly so the current segment's edited text tags are in sync when segments
      // are combined.
      _segmentTagsSynchronizationService.SynchronizeTextTags(document, document.CurrentSegment.NewContent);

      var assemblyResult =
        await Task.Run(() => _documentAssemblyService.AssembleDocumentFromSegments(document, shouldShowHiddenSectionContent));

      if (assemblyResult.Status == AssembledDocumentStatus.AllSegmentsSuppressed)
      {
        ShowAllSegmentsAreHiddenOrSuppressedMessage();
        return null;
      }

      // Any result other than the orphaned-tags subtype counts as a success and is returned
      // directly.
      if (!(assemblyResult is DocumentHavingOrphanedTagsAssemblyResult documentAssemblyResultHavingOrphanedTags))
      {
        return assemblyResult.Document;
      }

      var orphanedTagAnchorContexts = documentAssemblyResultHavingOrphanedTags.OrphanedTagAnchorContexts;

      // The false argument is passed to ShowWarningQuestion together with the message; only
      // MessageBoxResult.OK counts as consent below.
      var result = _messageService.ShowWarningQuestion(Resources.OrphanedTagsDetectedErrorMessage, false);

      // Messages are added before the answer is checked, so they appear whether the user continues
      // or cancels.
      _messagePanel.AddMessages(CreateMessageItemsForOrphanedTags(assemblyResult.Document, orphanedTagAnchorContexts));

      if (result == MessageBoxResult.OK)
      {
        // Only the anchor ids are passed; the tags tied to those anchors are removed from the
        // assembled document, not from the source document.
        _documentAssemblyService.DeleteOrphanedTagsByAnchorIds(assemblyResult.Document, orphanedTagAnchorContexts.Select(c => c.TagAnchorId).ToReadOnly());
        
        return assemblyResult.Document;
      }
      
      // On cancel, the messages pane gets focus so the user sees the orphaned-tag errors just
      // posted.
      DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.MessagesPane));
      
      return null;
    }

    private void ShowAllSegmentsAreHiddenOrSuppressedMessage()
    {
      _messageService.ShowWarning(Resources.DocumentExportingServiceAllSegmentsAreHiddenOrSuppressedMessage,
        Resources.DocumentExportingServiceAllSegmentsAreHiddenOrSuppressedMessageCaption);
    }

    private static IEnumerable<MessageItem> CreateMessageItemsForOrphanedTags(
      IRatDocument document,
      IEnumerable<OrphanedTagAnchorContext> orphanedTagAnchorContexts)
    {
      // Flattens the per-anchor lists so an anchor carrying three tags yields three message items.
      return orphanedTagAnchorContexts
        .SelectMany(c => CreateMessageItemsForOrphanedTags(document, c));
    }

    private static IEnumerable<MessageItem> CreateMessageItemsForOrphanedTags(
      IRatDocument document,
      OrphanedTagAnchorContext orphanedTagAnchorContext)
    {
      return GetAssociatedTags(document, orphanedTagAnchorContext.TagAnchorId)
        .Select(t => CreateMessageItem(t, orphanedTagAnchorContext.SegmentFullName));
    }

    private static IEnumerable<IXbrlTag> GetAssociatedTags(IRatDocument document, string tagAnchorId)
    {
      // The anchor is looked up in the assembled document, so its id must exist there for Tags to
      // be read.
      var tagAnchor = document.TagAnchors.Find(tagAnchorId);

      return document.XbrlTags.GetTags(tagAnchor.Tags);
    }

    private static MessageItem CreateMessageItem(Data.Interfaces.IXbrlDisplayItem tag, string segmentFullName)
    {
      // Each item is an error in the DocumentAssembly category, time-stamped locally and naming
      // the tag's element.
      return new MessageItem
      {
        Status = MessageItemStatusEnum.Error,
        Date = DateTime.Now,
        Category = MessageCategoryType.DocumentAssembly,
        FullSegmentName = segmentFullName,
        Message = string.Format(Resources.OrphanedTagMessage, tag.ElementName),
      };
    }
  }
}
