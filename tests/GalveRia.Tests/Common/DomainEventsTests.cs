using System.Collections.Generic;
using Common.Events;
using Xunit;

namespace GalveRia.Tests.Common
{
    /// <summary>
    /// Callbacks registered with DomainEvents run for the events of their type even before a
    /// container is set (the container's handlers also go through the UI dispatcher, which needs
    /// WPF), and stop once cleared.
    /// </summary>
    public class DomainEventsTests
    {
        public class TablesChanged : IDomainEvent
        {
        }

        public sealed class TablesAdded : TablesChanged
        {
        }

        public sealed class SegmentCreated : IDomainEvent
        {
        }

        [Fact]
        public void CallbacksRunForTheirEventTypeUntilCleared()
        {
            var received = new List<TablesChanged>();
            var added = new TablesAdded();

            DomainEvents.Register<TablesChanged>(received.Add);
            try
            {
                DomainEvents.Raise(new SegmentCreated());
                DomainEvents.Raise<TablesChanged>(added);
            }
            finally
            {
                DomainEvents.ClearCallbacks();
            }
            DomainEvents.Raise<TablesChanged>(new TablesAdded());

            Assert.Equal(new TablesChanged[] { added }, received);
        }
    }
}
