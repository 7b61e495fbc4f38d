/*
 * Attaches or detaches the shared per-entity tracker for every entity already in a document. This
 * complements the collection tracker, which only sees entities added or removed later. An empty
 * entity list makes both calls do nothing.
 */
using Data;
using EnsureThat;

namespace Services.ReportVariables.ChangeTrackers
{
	internal sealed class ExistingEntitiesChangeTracker : IDocumentChangeTracker
	{
		private readonly IEntityChangeTracker _entityChangeTracker;

		public ExistingEntitiesChangeTracker(IEntityChangeTracker entityChangeTracker)
		{
			Ensure.That(entityChangeTracker, "entityChangeTracker").IsNotNull();

			_entityChangeTracker = entityChangeTracker;
		}

		public void AttachTo(IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			foreach (var entity in document.Entities)
			{
				_entityChangeTracker.AttachTo(entity);
			}
		}

		public void DetachFrom(IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			foreach (var entity in document.Entities)
			{
				_entityChangeTracker.DetachFrom(entity);
			}
		}
	}
}
