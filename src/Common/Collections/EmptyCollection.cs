/*
 * Holds one zero-length array per element type, created once and shared.
 */
namespace Common.Collections
{
    internal sealed class EmptyCollection<TElement>
    {
        public static readonly TElement[] Instance = new TElement[0];
    }
}
