using System.Reactive.Concurrency;

namespace Common.Reactive
{
    /// <summary>
    /// The Rx schedulers the application runs on; Dispatcher is the one of the thread that asks
    /// for it.
    /// </summary>
    public sealed class SchedulerProvider : ISchedulerProvider
    {
        public IScheduler CurrentThread => Scheduler.CurrentThread;

        public IScheduler Dispatcher => DispatcherScheduler.Current;

        public IScheduler Immediate => Scheduler.Immediate;

        public IScheduler NewThread => NewThreadScheduler.Default;

        public IScheduler ThreadPool => ThreadPoolScheduler.Instance;
    }
}
