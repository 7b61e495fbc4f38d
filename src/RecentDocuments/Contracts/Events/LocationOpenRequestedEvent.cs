/*
 * Carries a location path as an immutable domain event, rejecting null, empty or whitespace paths
 * when constructed.
 */
using Common.Events;

using EnsureThat;

namespace RecentDocuments.Contracts.Events
{
	public class LocationOpenRequestedEvent : IDomainEvent
	{
		public LocationOpenRequestedEvent(string locationPath)
		{
			Ensure.That(locationPath, nameof(locationPath)).IsNotNullOrWhiteSpace();

			this.LocationPath = locationPath;
		}

		public string LocationPath { get; }
	}
}
