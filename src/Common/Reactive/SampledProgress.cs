/*
 * IProgress that pushes each report into a subject and samples it every millisecondsDelay. Only
 * the latest value of each interval reaches the handler, and an interval with no new report
 * delivers nothing. For example, with 500 ms, reports 1, 2 and 3 in one interval give a single
 * call with 3. The handler runs on the thread the sample emits on, not on the thread that called
 * Report.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using EnsureThat;

namespace Common.Reactive
{
    public class SampledProgress<T> : IProgress<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> _subject;
        private readonly IDisposable _subscription;

        public SampledProgress(Action<T> handler, int millisecondsDelay = 500)
        {
            _subject = new System.Reactive.Subjects.Subject<T>();
            Ensure.That(handler, nameof(handler)).IsNotNull();

            var progress = _subject
                .Sample(interval: TimeSpan.FromMilliseconds(millisecondsDelay))
                .ObserveOn(Scheduler.CurrentThread);

            _subscription = progress.Subscribe(onNext: handler);
        }

        public void Report(T value)
        {
            _subject.OnNext(value);
        }

        /// <summary>
        /// Ends the subscription before disposing the subject; a Report after Dispose throws
        /// ObjectDisposedException from the subject.
        /// </summary>
        public void Dispose()
        {
            _subscription.Dispose();
            _subject.Dispose();
        }
    }
}
