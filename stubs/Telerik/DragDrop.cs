// Stands in for Telerik UI for WPF (not served by any registry here): DragDropManager and its
// payloads, carried over WPF's own drag and drop. A left-button drag past the system distance
// raises DragInitialize; when a handler gives Data and allowed effects, WPF's DoDragDrop runs, and
// WPF's drag events on the targets are raised again as these routed events.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Telerik.Windows.DragDrop
{
    public delegate void DragEventHandler(object sender, DragEventArgs e);
    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);
    public delegate void GiveFeedbackEventHandler(object sender, GiveFeedbackEventArgs e);

    public class DragEventArgs : RadRoutedEventArgs
    {
        private readonly System.Windows.DragEventArgs _inner;

        public DragEventArgs(RoutedEvent routedEvent, System.Windows.DragEventArgs inner)
            : base(routedEvent, inner.OriginalSource)
        {
            _inner = inner;
            Effects = inner.Effects;
        }

        public object Data => _inner.Data;
        public DragDropEffects AllowedEffects => _inner.AllowedEffects;
        public DragDropEffects Effects { get; set; }
        public DragDropKeyStates KeyStates => _inner.KeyStates;

        public Point GetPosition(IInputElement relativeTo) => _inner.GetPosition(relativeTo);
    }

    public class DragInitializeEventArgs : RadRoutedEventArgs
    {
        public DragInitializeEventArgs(RoutedEvent routedEvent, object source, Point relativeStartPoint)
            : base(routedEvent, source)
        {
            RelativeStartPoint = relativeStartPoint;
        }

        public object Data { get; set; } = DragDropPayloadManager.GeneratePayload(null);
        public DragDropEffects AllowedEffects { get; set; } = DragDropEffects.None;
        /// <summary>
        /// DragVisual and DragVisualOffset are stored but never shown, because DoDragDrop below
        /// runs without any visual. Telerik draws the drag visual next to the cursor during the
        /// drag.
        /// </summary>
        public object DragVisual { get; set; }
        public Point DragVisualOffset { get; set; }
        public Point RelativeStartPoint { get; }
        public bool Cancel { get; set; }
    }

    public class GiveFeedbackEventArgs : RadRoutedEventArgs
    {
        public GiveFeedbackEventArgs(RoutedEvent routedEvent, System.Windows.GiveFeedbackEventArgs inner)
            : base(routedEvent, inner.OriginalSource)
        {
            Effects = inner.Effects;
        }

        public DragDropEffects Effects { get; }
        public bool UseDefaultCursors { get; set; } = true;

        public void SetCursor(Cursor cursor) => Mouse.SetCursor(cursor);
    }

    public interface IDragPayload : IDataObject
    {
    }

    internal sealed class DragPayload : IDragPayload
    {
        private readonly DataObject _data = new DataObject();

        public object GetData(string format) => _data.GetData(format);
        public object GetData(Type format) => _data.GetData(format);
        public object GetData(string format, bool autoConvert) => _data.GetData(format, autoConvert);
        public bool GetDataPresent(string format) => _data.GetDataPresent(format);
        public bool GetDataPresent(Type format) => _data.GetDataPresent(format);
        public bool GetDataPresent(string format, bool autoConvert) => _data.GetDataPresent(format, autoConvert);
        public string[] GetFormats() => _data.GetFormats();
        public string[] GetFormats(bool autoConvert) => _data.GetFormats(autoConvert);
        public void SetData(object data) => _data.SetData(data);
        public void SetData(string format, object data) => _data.SetData(format, data);
        public void SetData(Type format, object data) => _data.SetData(format, data);
        public void SetData(string format, object data, bool autoConvert) => _data.SetData(format, data, autoConvert);
    }

    public static class DragDropPayloadManager
    {
        /// <summary>
        /// The converter argument is ignored, and each payload only wraps an empty WPF DataObject.
        /// Telerik's payload uses the given converter to offer the dragged data in further formats
        /// when they are asked for.
        /// </summary>
        public static IDragPayload GeneratePayload(object dataConverter) => new DragPayload();

        public static object GetDataFromObject(object draggedData, string format)
        {
            var data = draggedData as IDataObject;
            return data != null && data.GetDataPresent(format) ? data.GetData(format) : null;
        }

        public static void SetData(object draggedData, string format, object value)
        {
            (draggedData as IDataObject)?.SetData(format, value);
        }
    }

    public static class DragDropManager
    {
        public static readonly RoutedEvent DragInitializeEvent = Register("DragInitialize", typeof(DragInitializeEventHandler));
        public static readonly RoutedEvent DragOverEvent = Register("DragOver", typeof(DragEventHandler));
        public static readonly RoutedEvent DragEnterEvent = Register("DragEnter", typeof(DragEventHandler));
        public static readonly RoutedEvent DragLeaveEvent = Register("DragLeave", typeof(DragEventHandler));
        public static readonly RoutedEvent DropEvent = Register("Drop", typeof(DragEventHandler));
        public static readonly RoutedEvent PreviewDropEvent = Register("PreviewDrop", typeof(DragEventHandler), RoutingStrategy.Tunnel);
        public static readonly RoutedEvent GiveFeedbackEvent = Register("GiveFeedback", typeof(GiveFeedbackEventHandler));

        private static readonly DependencyProperty IsBridgedProperty =
            DependencyProperty.RegisterAttached("IsBridged", typeof(bool), typeof(DragDropManager));

        private static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropManager));

        private static readonly DependencyProperty StartPointProperty =
            DependencyProperty.RegisterAttached("StartPoint", typeof(Point?), typeof(DragDropManager));

        public static void AddDragInitializeHandler(DependencyObject element, DragInitializeEventHandler handler, bool handledEventsToo = false)
        {
            Add(element, DragInitializeEvent, handler, handledEventsToo);
            MakeDragSource(element);
        }

        public static void RemoveDragInitializeHandler(DependencyObject element, DragInitializeEventHandler handler) => Remove(element, DragInitializeEvent, handler);

        public static void AddDragOverHandler(DependencyObject element, DragEventHandler handler, bool handledEventsToo = false) => Add(element, DragOverEvent, handler, handledEventsToo);

        public static void RemoveDragOverHandler(DependencyObject element, DragEventHandler handler) => Remove(element, DragOverEvent, handler);

        public static void AddDragEnterHandler(DependencyObject element, DragEventHandler handler, bool handledEventsToo = false) => Add(element, DragEnterEvent, handler, handledEventsToo);

        public static void RemoveDragEnterHandler(DependencyObject element, DragEventHandler handler) => Remove(element, DragEnterEvent, handler);

        public static void AddDragLeaveHandler(DependencyObject element, DragEventHandler handler, bool handledEventsToo = false) => Add(element, DragLeaveEvent, handler, handledEventsToo);

        public static void RemoveDragLeaveHandler(DependencyObject element, DragEventHandler handler) => Remove(element, DragLeaveEvent, handler);

        public static void AddDropHandler(DependencyObject element, DragEventHandler handler, bool handledEventsToo = false) => Add(element, DropEvent, handler, handledEventsToo);

        public static void RemoveDropHandler(DependencyObject element, DragEventHandler handler) => Remove(element, DropEvent, handler);

        public static void AddPreviewDropHandler(DependencyObject element, DragEventHandler handler, bool handledEventsToo = false) => Add(element, PreviewDropEvent, handler, handledEventsToo);

        public static void RemovePreviewDropHandler(DependencyObject element, DragEventHandler handler) => Remove(element, PreviewDropEvent, handler);

        public static void AddGiveFeedbackHandler(DependencyObject element, GiveFeedbackEventHandler handler, bool handledEventsToo = false) => Add(element, GiveFeedbackEvent, handler, handledEventsToo);

        public static void RemoveGiveFeedbackHandler(DependencyObject element, GiveFeedbackEventHandler handler) => Remove(element, GiveFeedbackEvent, handler);

        private static RoutedEvent Register(string name, Type handlerType, RoutingStrategy strategy = RoutingStrategy.Bubble) =>
            EventManager.RegisterRoutedEvent(name, strategy, handlerType, typeof(DragDropManager));

        private static void Add(DependencyObject element, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            if (!(element is UIElement target)) return;
            target.AddHandler(routedEvent, handler, handledEventsToo);
            if ((bool)target.GetValue(IsBridgedProperty)) return;
            target.SetValue(IsBridgedProperty, true);
            target.AllowDrop = true;
            target.DragOver += (s, e) => Forward(target, DragOverEvent, e);
            target.DragEnter += (s, e) => Forward(target, DragEnterEvent, e);
            target.DragLeave += (s, e) => Forward(target, DragLeaveEvent, e);
            target.PreviewDrop += (s, e) => Forward(target, PreviewDropEvent, e);
            target.Drop += (s, e) => Forward(target, DropEvent, e);
            target.GiveFeedback += (s, e) =>
            {
                var args = new GiveFeedbackEventArgs(GiveFeedbackEvent, e);
                target.RaiseEvent(args);
                e.UseDefaultCursors = args.UseDefaultCursors;
                e.Handled |= args.Handled;
            };
        }

        private static void Remove(DependencyObject element, RoutedEvent routedEvent, Delegate handler)
        {
            (element as UIElement)?.RemoveHandler(routedEvent, handler);
        }

        // WPF's event reaches each bridged element on its route; the Telerik event is raised once,
        // from the element where WPF's event started, and its effects go back to WPF.
        private static void Forward(UIElement target, RoutedEvent routedEvent, System.Windows.DragEventArgs e)
        {
            if (e.Handled) return;
            var args = new DragEventArgs(routedEvent, e);
            var origin = e.OriginalSource as UIElement ?? target;
            origin.RaiseEvent(args);
            e.Effects = args.Effects & e.AllowedEffects;
            e.Handled = true;
        }

        private static void MakeDragSource(DependencyObject element)
        {
            if (!(element is UIElement source) || (bool)source.GetValue(IsDragSourceProperty)) return;
            source.SetValue(IsDragSourceProperty, true);
            source.PreviewMouseLeftButtonDown += (s, e) => source.SetValue(StartPointProperty, e.GetPosition(source));
            source.PreviewMouseLeftButtonUp += (s, e) => source.SetValue(StartPointProperty, null);
            source.PreviewMouseMove += (s, e) =>
            {
                var start = (Point?)source.GetValue(StartPointProperty);
                if (start == null || e.LeftButton != MouseButtonState.Pressed) return;
                var delta = e.GetPosition(source) - start.Value;
                if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance &&
                    Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance) return;
                source.SetValue(StartPointProperty, null);
                var args = new DragInitializeEventArgs(DragInitializeEvent, e.OriginalSource, start.Value);
                (e.OriginalSource as UIElement ?? source).RaiseEvent(args);
                if (args.Cancel || args.Data == null || args.AllowedEffects == DragDropEffects.None) return;
                System.Windows.DragDrop.DoDragDrop(source, args.Data, args.AllowedEffects);
            };
        }
    }
}

