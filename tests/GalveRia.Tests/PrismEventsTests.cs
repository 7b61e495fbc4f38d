/*
 * Uses one EventAggregator per test instance and exercises Prism's subscribe, filter and publish
 * rules through the program's own events. Handlers write what they receive into the instance's
 * fields, so each test publishes and then asserts on what was delivered.
 */
using System.Collections.Generic;
using Common;
using Common.Enums;
using Common.Events;
using Dialogs.NewDocumentWizard.Events;
using Prism.Events;
using Xunit;

namespace GalveRia.Tests
{
    /// <summary>
    /// The event aggregator's rules, through the program's own events and the way its view models
    /// and behaviors subscribe to them.
    /// </summary>
    public sealed class PrismEventsTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test starts with its
        /// own aggregator, an empty list and a zero counter.
        /// </summary>
        private readonly IEventAggregator _eventAggregator = new EventAggregator();
        private readonly List<bool> _confirmations = new List<bool>();
        private int _refreshes;

        // As the wizard's view models do: the handler unsubscribes itself on the first publish.
        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            _confirmations.Add(isConfirmed);
            // Unsubscribing with the same method group removes the subscription made with it, so
            // the second publish finds no subscriber.
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
        }

        [Fact]
        public void A_handler_that_unsubscribes_itself_hears_the_event_once()
        {
            // The subscription uses Prism's defaults: delivery on the publisher thread and a weak
            // reference to the handler, whose target here is the test instance itself.
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);

            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Publish(true);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Publish(false);

            // Only the first payload, true, arrives.
            Assert.Equal(new[] { true }, _confirmations);
        }

        [Fact]
        public void An_export_request_reaches_only_the_grid_whose_filter_takes_it()
        {
            var exportEvent = _eventAggregator.GetEvent<RadGridViewExportEvent>();
            var validationExports = new List<RadGridViewExportEventArgs>();
            var tagExports = new List<RadGridViewExportEventArgs>();
            // Prism calls the handler only when the filter, the fourth argument, returns true for
            // the payload. With false for keepSubscriberReferenceAlive, the List.Add delegates are
            // held weakly, while the lists stay alive as locals until the asserts run.
            exportEvent.Subscribe(validationExports.Add, ThreadOption.PublisherThread, false,
                e => e.ExportSource == GridViewExportSource.Validation);
            exportEvent.Subscribe(tagExports.Add, ThreadOption.PublisherThread, false,
                e => e.ExportSource == GridViewExportSource.Tags);

            var request = new RadGridViewExportEventArgs(GridViewExportSource.Validation, ExportFormat.Csv, "csv", "CSV files");
            // With ThreadOption.PublisherThread, handlers run inside Publish, so both lists are
            // settled by the time the asserts run.
            exportEvent.Publish(request);

            Assert.Equal(new[] { request }, validationExports);
            Assert.Empty(tagExports);
        }

        [Fact]
        public void A_refresh_without_payload_reaches_its_subscriber()
        {
            // An event without a payload takes a parameterless Action. The lambda captures the
            // test instance so it can count the calls.
            _eventAggregator.GetEvent<RadGridViewRefreshValidationsEvent>().Subscribe(() => _refreshes++);

            _eventAggregator.GetEvent<RadGridViewRefreshValidationsEvent>().Publish();

            Assert.Equal(1, _refreshes);
        }
    }
}
