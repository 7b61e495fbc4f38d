/*
 * Base for trackers that follow property changes of one object. AttachTo and DetachFrom register
 * or drop a weak PropertyChanged handler, and each subclass decides in OnObjectPropertyChanged
 * what to update.
 */
using System.ComponentModel;
using Data;
using EnsureThat;

namespace Services.ReportVariables.ChangeTrackers
{
	internal abstract class GenericChangeTrackerBase<T> : IGenericChangeTracker<T> where T : class, INotifyPropertyChanged
	{
		protected abstract void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e);

		public void AttachTo(T @object)
		{
			Ensure.That(@object, "object").IsNotNull();

			// An empty property name subscribes to changes of every property, so subclasses filter
			// by name themselves.
			PropertyChangedEventManager.AddHandler(GetObjectToTrack(@object), OnObjectPropertyChanged, string.Empty);
		}

		public void DetachFrom(T @object)
		{
			Ensure.That(@object, "object").IsNotNull();

			PropertyChangedEventManager.RemoveHandler(GetObjectToTrack(@object), OnObjectPropertyChanged, string.Empty);
		}

		protected virtual INotifyPropertyChanged GetObjectToTrack(T document)
		{
			return document;
		}

	}
}
