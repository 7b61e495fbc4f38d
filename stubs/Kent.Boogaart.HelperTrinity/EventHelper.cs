// Stands in for Kent.Boogaart.HelperTrinity (not served by any registry here): raising an event
// only when it has handlers, the one helper the parts call.
using System;
using System.ComponentModel;

namespace Kent.Boogaart.HelperTrinity
{
    public static class EventHelper
    {
        public static void Raise(EventHandler handler, object sender, EventArgs e)
        {
            handler?.Invoke(sender, e);
        }

        public static void Raise<T>(EventHandler<T> handler, object sender, T e)
            where T : EventArgs
        {
            handler?.Invoke(sender, e);
        }

        public static void Raise(PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs e)
        {
            handler?.Invoke(sender, e);
        }
    }
}
