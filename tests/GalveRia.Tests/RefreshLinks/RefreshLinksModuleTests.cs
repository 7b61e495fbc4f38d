/*
 * Initialises the refresh links module in a bare Unity container, resolves its reporting monitor
 * by registration name, and captures every notification event it raises through the static
 * DomainEvents registry. Two finished events are handled: one holding an added entity mapping
 * table and a failed removal that carries a name, and one with no results. The callbacks are
 * cleared in finally because the registry is static and would otherwise keep delivering to later
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Events;
using Data;
using Data.Events;
using RefreshLinks;
using RefreshLinks.Contracts;
using Unity;
using Xunit;

namespace GalveRia.Tests.RefreshLinks
{
    /// <summary>
    /// When a synchronisation finishes, the monitor RefreshLinksModule registers for it turns each
    /// result into a user notification: the item's display name in its kind's message, done or
    /// error by the result, in its kind's category.
    /// </summary>
    public class RefreshLinksModuleTests
    {
        [Fact]
        public void FinishedSynchronisationIsReportedAsNotificationMessages()
        {
            var container = new UnityContainer();
            new RefreshLinksModule(container).Initialize();
            // The monitor is registered under a name, so it is resolved by that name as the
            // handler of the finished event.
            var monitor = container.Resolve<IHandles<RefreshLinksSynchronizationFinishedEvent>>("SynchronizationReportingMonitorService");
            var sent = new List<SendUserNotificationMessagesEvent>();
            DomainEvents.Register<SendUserNotificationMessagesEvent>(sent.Add);
            try
            {
                monitor.Handle(new RefreshLinksSynchronizationFinishedEvent(new[]
                {
                    new SynchronizationResultItem(new MappingTable(MappingIdentifierType.EntityIdentifier), SynchronizationAction.Add, SynchronizationResult.Success),
                    new SynchronizationResultItem(new MappingTable(MappingIdentifierType.EntityIdentifier), SynchronizationAction.Remove, SynchronizationResult.Error, "Entities")
                }, SynchronizationType.MappingTable));
                // This event carries no results. The single assertion below shows that it produces
                // no notification.
                monitor.Handle(new RefreshLinksSynchronizationFinishedEvent(new SynchronizationResultItem[0], SynchronizationType.MappingTable));
            }
            finally
            {
                DomainEvents.ClearCallbacks();
            }

            var messages = Assert.Single(sent).Messages.ToList();
            // The expected text is built from the enum value's description, so it follows whatever
            // that description says.
            var name = global::Common.Helpers.EnumHelper.GetDescription(MappingIdentifierType.EntityIdentifier);
            Assert.Equal($"Mapping table '{name}' has been added", messages[0].Message);
            // The extra name Entities appears quoted inside the item's name, and the error result
            // turns the message into its has not been removed form.
            Assert.Equal($"Mapping table '{name} \"Entities\"' has not been removed", messages[1].Message);
            Assert.Equal(new[] { MessageItemStatusEnum.Done, MessageItemStatusEnum.Error }, messages.Select(m => m.Status).ToArray());
            Assert.All(messages, m => Assert.Equal(MessageCategoryType.MappingTableUpdate, m.Category));
        }
    }
}
