/*
 * Reacts to entities being added to or removed from a document's entity collection. Each added
 * entity gets a property tracker and a pair of name and identifier variables. Each removed entity
 * loses its tracker and every variable whose RootItemID equals its Id. The per-entity tracker and
 * this class work on the same variables container.
 */
using Data;
using EnsureThat;
using Services.Contracts.ReportVariables;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Services.ReportVariables.ChangeTrackers
{
	internal sealed class EntityCollectionChangeTracker : CollectionChangeTrackerBase
	{
		private readonly IEntityChangeTracker _entityChangeTracker;

		public EntityCollectionChangeTracker(IReportVariablesContainer reportVariablesContainer, IReportVariablesFactory reportVariablesFactory, IEntityChangeTracker entityChangeTracker)
			: base(reportVariablesContainer, reportVariablesFactory)
		{
			Ensure.That(entityChangeTracker, "entityChangeTracker").IsNotNull();

			_entityChangeTracker = entityChangeTracker;
		}

		protected override INotifyCollectionChanged GetCollectionToTrack(IRatDocument document)
		{
			return document.Entities;
		}

		protected override void AddNewItems(NotifyCollectionChangedEventArgs e)
		{
			// NewItems is cast per element to XbrlEntity, so the tracked collection is expected to
			// hold only entities.
			foreach (XbrlEntity newItem in e.NewItems)
			{
				_entityChangeTracker.AttachTo(newItem);

				var newNameReportVariable = ReportVariablesFactory.CreateReportVariable(newItem, ReportVariableType.EntityName);
				var newIdentifierReportVariable = ReportVariablesFactory.CreateReportVariable(newItem, ReportVariableType.EntityIdentifier);

				ReportVariablesContainer.Add(newNameReportVariable);
				ReportVariablesContainer.Add(newIdentifierReportVariable);
			}
		}

		protected override void RemoveOldItems(NotifyCollectionChangedEventArgs e)
		{
			// Ids are gathered first so that the variables of every removed entity are dropped in
			// one pass over the container.
			var idsOfEntitiesToRemove = new List<string>();

			foreach (XbrlEntity oldItem in e.OldItems)
			{
				idsOfEntitiesToRemove.Add(oldItem.Id);
				_entityChangeTracker.DetachFrom(oldItem);
			}

			foreach (var variable in ReportVariablesContainer.ReportVariables.Where(v => idsOfEntitiesToRemove.Contains(v.RootItemID)))
			{
				ReportVariablesContainer.Remove(variable);
			}
		}
	}
}
