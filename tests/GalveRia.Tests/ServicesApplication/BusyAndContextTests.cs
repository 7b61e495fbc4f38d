/*
 * Checks that busy tokens stack on one shared busy state and that the WPF context runs a queued
 * action at once when called on its own thread. Each token pushes its message, and disposing it
 * gives back the message beneath.
 */
using System;
using System.Threading.Tasks;
using Common;
using Services.Application;
using Services.Application.Contracts;
using Xunit;

namespace GalveRia.Tests.ServicesApplication
{
    /// <summary>
    /// The busy service and the UI context, which the Bootstrapper registers itself.
    /// </summary>
    public sealed class BusyAndContextTests
    {
        private readonly IBusyService _busyService = new BusyService();

        [Fact]
        public void Nested_busy_periods_keep_the_state_busy_and_give_back_the_outer_message()
        {
            var state = _busyService.GetBusyState(Constants.MainBusyStateId);

            using (_busyService.GetBusyStateToken(Constants.MainBusyStateId, "Saving"))
            {
                var inner = _busyService.GetBusyStateToken(Constants.MainBusyStateId, "Exporting");
                Assert.Equal("Exporting", state.Message);

                // Disposing the inner token a second time must not end the outer period: the state
                // stays busy with "Saving".
                inner.Dispose();
                inner.Dispose();

                Assert.True(state.IsBusy);
                Assert.Equal("Saving", state.Message);
            }

            // With every token gone the state is idle and its message is cleared to null.
            Assert.False(state.IsBusy);
            Assert.Null(state.Message);
        }

        [Fact]
        public void A_busy_token_asked_to_use_the_previous_message_keeps_it()
        {
            using (_busyService.GetBusyStateToken(Constants.MainBusyStateId, "Saving"))
            using (var token = _busyService.GetBusyStateToken(Constants.MainBusyStateId, BusyState.UsePreviousMessage))
            {
                // UsePreviousMessage makes the inner token keep the outer "Saving" instead of
                // setting a message of its own.
                Assert.Equal("Saving", token.State.Message);
            }
        }

        [Fact]
        public void The_context_runs_an_action_at_once_on_its_own_thread_only()
        {
            IContext context = new WpfContext();
            var ran = false;

            // The test thread created the context, so the action has already run when BeginInvoke
            // returns.
            context.BeginInvoke(() => ran = true);

            Assert.True(ran);
            // Asked from a pool thread, the same context reports it is not synchronized.
            Assert.False(Task.Run(() => context.IsSynchronized).Result);
            Assert.Throws<ArgumentNullException>(() => context.BeginInvoke(null));
        }
    }
}
