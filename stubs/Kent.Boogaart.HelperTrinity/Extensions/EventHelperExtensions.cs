// Stands in for Kent.Boogaart.HelperTrinity's extension form of EventHelper (`handler.Raise(sender, e)`).
using System;
using System.ComponentModel;

namespace Kent.Boogaart.HelperTrinity.Extensions
{
    public static class EventHelperExtensions
    {
        public static void Raise(this EventHandler handler, object sender, EventArgs e)
            => EventHelper.Raise(handler, sender, e);

        public static void Raise<T>(this EventHandler<T> handler, object sender, T e)
            where T : EventArgs
            => EventHelper.Raise(handler, sender, e);

        public static void Raise(this PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs e)
            => EventHelper.Raise(handler, sender, e);
    }
}
