using System.ComponentModel;

namespace Services.ReportVariables.ChangeTrackers
{
    /// <summary>
    /// Generic interface for change trackers
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal interface IGenericChangeTracker<T> where T: INotifyPropertyChanged
    {
        /// <summary>
        /// Subscribes to change notifications on the given object.
        /// </summary>
        void AttachTo(T @object);

        /// <summary>
        /// Unsubscribes from the given object; call it for every object passed to AttachTo.
        /// </summary>
        void DetachFrom(T @object);
    }
}
