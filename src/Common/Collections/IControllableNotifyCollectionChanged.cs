/*
 * Collection-change notifier whose change events callers can switch off and on again.
 */
using System.Collections.Specialized;

namespace Common.Collections
{
    public interface IControllableNotifyCollectionChanged : INotifyCollectionChanged
    {
        void EnableNotifications();
        void DisableNotifications();
    }

}
