/*
 * Casts the result of ICloneable.Clone to T; an incompatible type throws InvalidCastException.
 */
namespace Common
{
    public static class CloneableExtensions
    {
        public static T Clone<T>(this System.ICloneable cloneable)
        {
            return (T)cloneable.Clone();
        }
    }
}
