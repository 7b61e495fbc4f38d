/*
 * Exposes property-change notifications as Rx observables, so callers can subscribe to all changes
 * or only to those for one named property.
 */
using System;
using System.ComponentModel;
using System.Reactive.Linq;

namespace Common.Extensions {
    public static class NotificationExtensions {
        /// <summary>
        /// The PropertyChanged event is located by name. The handler is attached when a
        /// subscription starts and detached when it is disposed.
        /// </summary>
        public static IObservable<PropertyChangedEventArgs> OnAnyPropertyChanges<T>(this T source)
            where T : INotifyPropertyChanged
            => Observable.FromEventPattern<PropertyChangedEventArgs>(source, "PropertyChanged").Select(x => x.EventArgs);

        public static IObservable<PropertyChangedEventArgs> OnPropertyChanges<T>(this T source, string propertyName)
            where T : INotifyPropertyChanged
            => source.OnAnyPropertyChanges().Where(x => x.PropertyName == propertyName);
    }
}
