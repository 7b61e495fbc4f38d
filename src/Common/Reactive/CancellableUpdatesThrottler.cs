/*
 * Runs a cancellable action in the background whenever an UpdatesThrottler fires, which it is
 * given on the task pool scheduler with the chosen delay. On each firing, the token of the
 * previous run is cancelled and that run is awaited. Only then is a fresh token source created and
 * a new run started on the thread pool, so runs started here do not overlap. Update forwards to
 * the throttler, and CancelRunningTask signals the current token without waiting. Dispose disposes
 * only the throttler.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;
using EnsureThat;

namespace Common.Reactive
{
    public sealed class CancellableUpdatesThrottler : IDisposable
    {
        private readonly UpdatesThrottler _updatesThrottler;

        /// <summary>
        /// Starts as an uncancelled source and a completed task, so the first cancel-and-await is a
        /// no-op.
        /// </summary>
        private CancellationTokenSource _cancelationTokenSource = new CancellationTokenSource();

        private Task _task = Task.FromResult(0);

        /// <param name="millisecondsDelay">Interval time</param>
        /// <param name="action">Action. When call 'Update()'</param>
        public CancellableUpdatesThrottler(Action<CancellationToken> action, int millisecondsDelay = 500)
        {
            EnsureThat.Ensure.That(action, nameof(action)).IsNotNull();

            _updatesThrottler = new UpdatesThrottler(
                action: async () =>
                {
                    await CancelCurrentTask();

                    StartNewTask(action);
                },
                scheduler: TaskPoolScheduler.Default,
                millisecondsDelay: millisecondsDelay);
        }

        public void Update()
        {
            _updatesThrottler.Update();
        }

        public void CancelRunningTask()
        {
            _cancelationTokenSource.Cancel();
        }

        public void Dispose()
        {
            _updatesThrottler.Dispose();
        }

        /// <summary>
        /// Waits for the previous run to end before the next one starts. A run that ends by
        /// throwing on its token becomes a cancelled task, which throws TaskCanceledException (an
        /// OperationCanceledException) and is absorbed here. Any other exception from that run
        /// propagates out of this method.
        /// </summary>
        private async Task CancelCurrentTask()
        {
            _cancelationTokenSource.Cancel();
            try
            {
                await _task;
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void StartNewTask(Action<CancellationToken> action)
        {
            // The source is replaced before Task.Run, so the new run reads an uncancelled token.
            _cancelationTokenSource = new CancellationTokenSource();
            _task = Task.Run(
                () => action.Invoke(_cancelationTokenSource.Token));
        }
    }
}
