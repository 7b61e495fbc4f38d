/*
 * Hands out the Rx IScheduler instances to run on, one property per kind, including the UI
 * Dispatcher.
 */
using System.Reactive.Concurrency;

namespace Common.Reactive
{
    public interface ISchedulerProvider
    {
        IScheduler CurrentThread { get; }
        IScheduler Dispatcher { get; }
        IScheduler Immediate { get; }
        IScheduler NewThread { get; }
        IScheduler ThreadPool { get; }
    }

}
