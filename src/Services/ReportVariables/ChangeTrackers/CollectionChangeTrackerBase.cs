/*
 * Keeps report variables in step with one observable collection of a document: a subclass picks
 * the collection, and a weak collection-changed handler hands each change to the subclass's add or
 * remove step. AttachTo and DetachFrom should be given the same document so that the handler is
 * removed from the same collection it was added to.
 */
using Data;
using EnsureThat;
using Services.Contracts.ReportVariables;
using System.Collections.Specialized;

namespace Services.ReportVariables.ChangeTrackers
{
	internal abstract class CollectionChangeTrackerBase : IDocumentChangeTracker
	{
		/// <summary>
		/// Shared with subclasses, which add and remove variables through it as items enter or
		/// leave the tracked collection.
		/// </summary>
		protected readonly IReportVariablesContainer ReportVariablesContainer;
		protected readonly IReportVariablesFactory ReportVariablesFactory;

		/// <summary>
		/// Called on both attach and detach, so it should return the same collection instance for a
		/// given document each time.
		/// </summary>
		protected abstract INotifyCollectionChanged GetCollectionToTrack(IRatDocument document);

		protected abstract void AddNewItems(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs);
		protected abstract void RemoveOldItems(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs);

		protected CollectionChangeTrackerBase(IReportVariablesContainer reportVariablesContainer, IReportVariablesFactory reportVariablesFactory)
		{
			Ensure.That(reportVariablesContainer, "reportVariablesContainer").IsNotNull();
			Ensure.That(reportVariablesContainer, "reportVariablesContainer").IsNotNull();

			ReportVariablesContainer = reportVariablesContainer;
			ReportVariablesFactory = reportVariablesFactory;
		}

		public void AttachTo(IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			// The weak event manager keeps the collection from holding this tracker alive through
			// the subscription.
			CollectionChangedEventManager.AddHandler(GetCollectionToTrack(document), OnCollectionChanged);
		}

		public void DetachFrom(IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			CollectionChangedEventManager.RemoveHandler(GetCollectionToTrack(document), OnCollectionChanged);
		}

		protected void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Move changes no membership, so it touches no variables. Replace runs removal before
			// adding, so an item that keeps its Id ends up with one set of variables rather than
			// two.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					AddNewItems(e);
					break;
				case NotifyCollectionChangedAction.Move:
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Reset:
					RemoveOldItems(e);
					break;
				case NotifyCollectionChangedAction.Replace:
					RemoveOldItems(e);
					AddNewItems(e);
					break;
				default:
					break;
			}
		}
	}
}
