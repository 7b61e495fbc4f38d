using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using EnsureThat;

namespace Common.Reactive
{
    /// <summary>
    /// Runs the action on the scheduler once Update calls have paused for the delay, so a burst
    /// of updates runs it once.
    /// </summary>
    public sealed class UpdatesThrottler : IDisposable
    {
        private readonly Subject<Unit> _updates = new Subject<Unit>();
        private readonly IDisposable _subscription;

        public UpdatesThrottler(Action action, IScheduler scheduler, int millisecondsDelay = 500)
        {
            Ensure.That(action, nameof(action)).IsNotNull();
            Ensure.That(scheduler, nameof(scheduler)).IsNotNull();

            _subscription = _updates
                .Throttle(TimeSpan.FromMilliseconds(millisecondsDelay), scheduler)
                .Subscribe(_ => action());
        }

        public void Update()
        {
            _updates.OnNext(Unit.Default);
        }

        public void Dispose()
        {
            _subscription.Dispose();
            _updates.Dispose();
        }
    }
}
