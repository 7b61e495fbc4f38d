/*
 * Attaches or detaches the shared per-period tracker for every period already in a document. This
 * complements the collection tracker, which only sees periods added or removed later. An empty
 * period list makes both calls do nothing.
 */
using Data;
using EnsureThat;

namespace Services.ReportVariables.ChangeTrackers
{
	internal sealed class ExistingPeriodsChangeTracker : IDocumentChangeTracker
	{
		private readonly IPeriodChangeTracker _periodChangeTracker;

		public ExistingPeriodsChangeTracker(IPeriodChangeTracker periodChangeTracker)
		{
			Ensure.That(periodChangeTracker, "periodChangeTracker").IsNotNull();

			_periodChangeTracker = periodChangeTracker;
		}

		public void AttachTo(IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			foreach (var period in document.Periods)
			{
				_periodChangeTracker.AttachTo(period);
			}
		}

		public void DetachFrom(IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			foreach (var period in document.Periods)
			{
				_periodChangeTracker.DetachFrom(period);
			}
		}
	}
}
