/*
 * Keeps every IVirtualChild in a list with its bounds and grows the extent to the farthest right
 * and bottom edge seen. Each measure pass sets the viewport, clamps the offset, creates visuals
 * for children whose bounds meet the visible rectangle, and removes and disposes the rest. Arrange
 * then places each live visual shifted by the offset. Scroll calls only move the offset and
 * request a new measure, so visuals change on the next layout pass.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Controls.VirtualCanvas;

/// <summary>
/// A canvas for many children: it keeps each <see cref="IVirtualChild"/> by its bounds and creates
/// the visuals of only those the viewport shows, disposing the others. It scrolls through
/// <see cref="IScrollInfo"/>; measured without a bound, it shows every child.
/// </summary>
public class VirtualCanvas : Canvas, IScrollInfo
{
    /// <summary>
    /// Scroll step in layout units for the line methods; WheelSize serves the wheel methods.
    /// </summary>
    private const double LineSize = 16;
    private const double WheelSize = 48;

    private readonly List<IVirtualChild> _virtualChildren = new List<IVirtualChild>();
    /// <summary>
    /// The extent only grows as children are added, and is reset only in ClearVirtualChildren.
    /// </summary>
    private Size _extent;
    private Size _viewport;
    private Point _offset;

    public IEnumerable<IVirtualChild> VirtualChildren => _virtualChildren;

    public ScrollViewer ScrollOwner { get; set; }
    public bool CanHorizontallyScroll { get; set; }
    public bool CanVerticallyScroll { get; set; }
    public double ExtentWidth => _extent.Width;
    public double ExtentHeight => _extent.Height;
    public double ViewportWidth => _viewport.Width;
    public double ViewportHeight => _viewport.Height;
    public double HorizontalOffset => _offset.X;
    public double VerticalOffset => _offset.Y;

    public void AddVirtualChild(IVirtualChild child)
    {
        _virtualChildren.Add(child);
        // The extent grows to cover the new child's right and bottom edges: bounds (10, 20, 30,
        // 40) on an empty canvas give an extent of 40 by 60.
        _extent = new Size(Math.Max(_extent.Width, child.Bounds.Right), Math.Max(_extent.Height, child.Bounds.Bottom));
        InvalidateMeasure();
        ScrollOwner?.InvalidateScrollInfo();
    }

    public void ClearVirtualChildren()
    {
        foreach (var child in _virtualChildren)
        {
            // Disposes each visual before dropping the list; the offset is reset, so a later fill
            // starts at the top left.
            child.DisposeVisual();
        }

        _virtualChildren.Clear();
        Children.Clear();
        _extent = new Size();
        _offset = new Point();
        InvalidateMeasure();
        ScrollOwner?.InvalidateScrollInfo();
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        var unbounded = double.IsInfinity(availableSize.Width) || double.IsInfinity(availableSize.Height);
        // With no bound, the viewport equals the extent, so every child intersects it and is
        // realized.
        _viewport = unbounded ? _extent : availableSize;
        // Re-clamps because the extent or viewport may have changed: with an extent height of 500
        // and a viewport of 400, the offset can be at most 100.
        _offset = Clamp(_offset);

        RealizeVisibleChildren();

        foreach (UIElement child in Children)
        {
            child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        }

        ScrollOwner?.InvalidateScrollInfo();
        // The desired size never exceeds the extent, nor the available size when that is bounded.
        return unbounded ? _extent : new Size(Math.Min(availableSize.Width, _extent.Width), Math.Min(availableSize.Height, _extent.Height));
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        foreach (var child in _virtualChildren)
        {
            var bounds = child.Bounds;
            // Only realized children have a Visual; the null check skips the others.
            child.Visual?.Arrange(new Rect(new Point(bounds.X - _offset.X, bounds.Y - _offset.Y), bounds.Size));
        }

        return finalSize;
    }

    private void RealizeVisibleChildren()
    {
        var visibleArea = new Rect(_offset, _viewport);
        foreach (var child in _virtualChildren)
        {
            if (child.Bounds.IntersectsWith(visibleArea))
            {
                // A child already realized is left as it is, so its visual survives scrolling
                // while it stays in view.
                if (child.Visual == null)
                {
                    Children.Add(child.CreateVisual(this));
                }
            }
            else if (child.Visual != null)
            {
                Children.Remove(child.Visual);
                child.DisposeVisual();
            }
        }
    }

    /// <summary>
    /// The upper bound is applied first, then zero: with an extent of 300 and a viewport of 400,
    /// min gives -100 and max gives 0.
    /// </summary>
    private Point Clamp(Point offset) =>
        new Point(Math.Max(0, Math.Min(offset.X, _extent.Width - _viewport.Width)),
                  Math.Max(0, Math.Min(offset.Y, _extent.Height - _viewport.Height)));

    public void SetHorizontalOffset(double offset) => ScrollTo(new Point(offset, _offset.Y));

    public void SetVerticalOffset(double offset) => ScrollTo(new Point(_offset.X, offset));

    private void ScrollTo(Point offset)
    {
        var clamped = Clamp(offset);
        // Equal offsets return early, so a scroll clamped to the current position requests no
        // layout pass.
        if (clamped == _offset)
        {
            return;
        }

        _offset = clamped;
        InvalidateMeasure();
        ScrollOwner?.InvalidateScrollInfo();
    }

    public void LineUp() => SetVerticalOffset(_offset.Y - LineSize);
    public void LineDown() => SetVerticalOffset(_offset.Y + LineSize);
    public void LineLeft() => SetHorizontalOffset(_offset.X - LineSize);
    public void LineRight() => SetHorizontalOffset(_offset.X + LineSize);
    /// <summary>
    /// A page step is one viewport height or width.
    /// </summary>
    public void PageUp() => SetVerticalOffset(_offset.Y - _viewport.Height);
    public void PageDown() => SetVerticalOffset(_offset.Y + _viewport.Height);
    public void PageLeft() => SetHorizontalOffset(_offset.X - _viewport.Width);
    public void PageRight() => SetHorizontalOffset(_offset.X + _viewport.Width);
    public void MouseWheelUp() => SetVerticalOffset(_offset.Y - WheelSize);
    public void MouseWheelDown() => SetVerticalOffset(_offset.Y + WheelSize);
    public void MouseWheelLeft() => SetHorizontalOffset(_offset.X - WheelSize);
    public void MouseWheelRight() => SetHorizontalOffset(_offset.X + WheelSize);

    /// <summary>
    /// Returns the rectangle unchanged and never scrolls.
    /// </summary>
    public Rect MakeVisible(Visual visual, Rect rectangle) => rectangle;
}
