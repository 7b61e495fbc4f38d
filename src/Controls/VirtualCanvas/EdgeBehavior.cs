/*
 * Lists the three easing modes a virtual canvas edge can use.
 */
namespace Controls.VirtualCanvas;

public enum EdgeBehavior
{
    EaseIn,
    EaseOut,
    EaseInOut,
};
