/*
 * Turns a finished refresh-links synchronization event into user notification messages. Each
 * result item becomes one message. Its status is Done for success and Error otherwise, and its
 * category follows the synchronization type. Its text comes from a formatter chosen by type, which
 * is given the item's action, result, display name and extra info. All messages are raised
 * together in one notification event, and nothing is raised when the event has no results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using RefreshLinks.Contracts;
using Data;
using Data.Events;
using RefreshLinks.DisplayNameProviders;
using EnsureThat;
using RefreshLinks.MessageFormatters;
using Common.Events;

namespace RefreshLinks.Services
{
  internal sealed class SynchronizationReportingMonitorService : IHandles<RefreshLinksSynchronizationFinishedEvent>
  {
    private readonly Func<SynchronizationType, IMessageFormatter> _messageFormatterFactory;
    private readonly IReadOnlyCollection<IDisplayNameProvider> _displayNameProviders;

    /// <summary>
    /// The providers are kept in the given order, and that order decides which display name wins.
    /// </summary>
    public SynchronizationReportingMonitorService(Func<SynchronizationType, IMessageFormatter> messageFormatterFactory, IDisplayNameProvider[] providers)
    {
      Ensure.That(messageFormatterFactory, "messageFormatterFactory").IsNotNull();
      Ensure.That(providers, "providers").IsNotNull();

      _messageFormatterFactory = messageFormatterFactory;
      _displayNameProviders = providers;
    }

    public void Handle(RefreshLinksSynchronizationFinishedEvent @event)
    {
      SendMessages(CreateMessageItems(@event.Results, @event.SynchronizationType));
    }

    private static void SendMessages(IReadOnlyCollection<MessageItem> messageItems)
    {
      // Empty results raise no notification event.
      if (messageItems.Any())
      { 
        DomainEvents.Raise(new SendUserNotificationMessagesEvent(messageItems));
      }
    }

    private IReadOnlyCollection<MessageItem> CreateMessageItems(IEnumerable<SynchronizationResultItem> items, SynchronizationType synchronizationType)
    {
      // The formatter factory is called once per result item, so each message gets a formatter for
      // the event's type.
      return items.Select(item => CreateMessageItem(item.Result, synchronizationType, GetMessage(synchronizationType, item.Action, item.Result, GetItemName(item.Item), item.AdditionalInfo))).ToReadOnly();
    }

    /// <summary>
    /// Date is taken from the local clock when the message is built, not from when the
    /// synchronization finished.
    /// </summary>
    private static MessageItem CreateMessageItem(SynchronizationResult result, SynchronizationType synchronizationType, string message)
    {
      return new MessageItem
        {
          Status = GetMessageItemStatus(result), 
          Category = GetMessageCategoryType(synchronizationType), 
          Message = message, 
          Date = DateTime.Now
        };
    }

    private static MessageItemStatusEnum GetMessageItemStatus(SynchronizationResult result)
    {
      // Every result other than Success, whatever its value, is reported as Error.
      return result == SynchronizationResult.Success ? MessageItemStatusEnum.Done : MessageItemStatusEnum.Error;
    }

    private static MessageCategoryType GetMessageCategoryType(SynchronizationType type)
    {
      switch (type)
      {
        case SynchronizationType.CustomValidationRule:
          return MessageCategoryType.CustomValidationRuleUpdate;
        case SynchronizationType.GenericDataConnection:
          return MessageCategoryType.DataConnectionUpdate;
        case SynchronizationType.MappingTable:
          return MessageCategoryType.MappingTableUpdate;
        case SynchronizationType.SegmentItem:
          return MessageCategoryType.SegmentUpdate;
        case SynchronizationType.TypedDomainItem:
          return MessageCategoryType.TypedDomainMemberUpdate;
        default:
          // A type with no category throws, which stops the handler before any message for the
          // event is sent.
          throw new ArgumentOutOfRangeException("type", type, null);
      }
    }

    private string GetItemName(IIdentity item)
    {
      // Providers are asked lazily, in order, and the search stops at the first one that returns a
      // non-blank name. If none does, the result is null, and that null is passed to the formatter
      // as the name.
      return _displayNameProviders.Select(dnp => dnp.TryGetDisplayName(item)).FirstOrDefault(dn => !string.IsNullOrWhiteSpace(dn));
    }

    private string GetMessage(SynchronizationType type, SynchronizationAction action, SynchronizationResult result, string name, string additionalInfo)
    {
      return _messageFormatterFactory(type).GetMessage(action, result, name, additionalInfo);
    }
  }
}
