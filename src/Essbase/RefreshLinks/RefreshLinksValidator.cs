/*
 * Filters a completed table group down to the items whose data objects the connection accepts, and
 * drops tables that end up empty. For connections that allow duplicate member names, the restoring
 * service tries to restore member paths before validation. A rejected item adds a message listing
 * its dimension errors and is registered as an error. An accepted item whose paths changed
 * produces a warning message that is written to the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using DataAdaptors.Common.RefreshLinksService;
using Essbase.RefreshLinks.Models;
using Essbase.Services;
using Prism.Logging;

namespace Essbase.RefreshLinks
{
  internal sealed class RefreshLinksValidator : IRefreshLinksValidator
  {
    private readonly IEssbasePathRestoringService _essbasePathRestoringService;
    private readonly ILoggerFacade _logger;

    public RefreshLinksValidator(IEssbasePathRestoringService essbasePathRestoringService, ILoggerFacade logger)
    {
      _essbasePathRestoringService = essbasePathRestoringService;
      _logger = logger;
    }

    public RefreshLinksTableGroup GetValidTableGroup(
      RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo,
      RefreshLinksTableGroup tableGroup)
    {
      // Items are filtered first and the emptiness check runs on the filtered items, so a table in
      // which every item failed is left out of the group.
      IEnumerable<RefreshLinksTable> tables = tableGroup.Tables
        .Select(itemTable => GetValidTable(refreshProcessInfo, connectionInfo, itemTable)).Where(t => t.Items.IsNotEmpty());
      return new RefreshLinksTableGroup(tables);
    }

    private RefreshLinksTable GetValidTable(
      RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo,
      RefreshLinksTable refreshLinksTable)
    {
      return refreshLinksTable.WithItems(GetValidItems(refreshProcessInfo, connectionInfo, refreshLinksTable));
    }

    private IEnumerable<RefreshLinkItem> GetValidItems(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
      EssbaseConnectionInfo connectionInfo, RefreshLinksTable refreshLinksTable)
    {
      // The filter is deferred, so the messages and error registrations from
      // CheckDataObjectValidation happen when the filtered sequence is enumerated.
      return refreshLinksTable.Items.Where(item =>
        CheckDataObjectValidation(refreshProcessInfo, connectionInfo, item.Anchor, item.DataObject));
    }

    private bool CheckDataObjectValidation(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
      EssbaseConnectionInfo connectionInfo, ITagAnchor item, IGenericDataObject completeDataObject)
    {
      IReadOnlyCollection<(string, string)> pathChanges = null;
      // Path restoration runs only for connections that allow duplicate member names; otherwise
      // pathChanges stays null and no path warning can follow.
      if (connectionInfo.Connection.DoesAllowDuplicateMemberNames)
      {
        pathChanges = _essbasePathRestoringService.TryRestoreMemberPaths(completeDataObject, connectionInfo.Connection);
      }

      // Validation runs after any restoration attempt, on the same data object that was passed to
      // the restoring service.
      DataAdaptorValidationResult validationResult = connectionInfo.Connection.DataObjectIsValid(completeDataObject);
      if (!validationResult.IsValid)
      {
        // All dimension errors are joined into a single message, one per line, and tied to the
        // item's anchor.
        string errMessage = string.Join(Environment.NewLine, validationResult.DimensionErrors);
        refreshProcessInfo.AddMessage(GetMessageItem(refreshProcessInfo, item, errMessage));
        refreshProcessInfo.RegisterError(item);
        return false;
      }

      // Path changes do not make an item invalid; the warning is built and logged, but it is not
      // added to the process's messages.
      if (pathChanges != null && pathChanges.IsNotEmpty())
      {
        // create MessageItem warning about member path change
        MessageItem messageItem = CreatePathChangesWarningMessageItem(pathChanges, refreshProcessInfo, item);
        _logger.WarnLow($"Table: {messageItem.Table}, address: {messageItem.Address}, message: {messageItem.Message}");
      }

      return true;
    }

    private static MessageItem CreatePathChangesWarningMessageItem(IEnumerable<(string, string)> pathChanges, RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
      ITagAnchor item)
    {
      // Each change pair is passed as the two arguments of the resource format string, and the
      // resulting lines are joined with newlines into one message for the item.
      IEnumerable<string> errorMessageParts = pathChanges.Select(x => string.Format(Properties.Resources.MemberPathChangeWarning, x.Item1, x.Item2));
      MessageItem messageItem = GetMessageItem(refreshProcessInfo, item, string.Join(Environment.NewLine, errorMessageParts));
      // The built message item gets Error status, although the caller only writes it to the log at
      // low warning level.
      messageItem.Status = global::Data.MessageItemStatusEnum.Error;
      return messageItem;
    }
    
    private static MessageItem GetMessageItem(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo,
      ITagAnchor item, string message)
    {
      return refreshProcessInfo.Adaptor.GetMessageItem(refreshProcessInfo.Document, item, message);
    }
  }
}
