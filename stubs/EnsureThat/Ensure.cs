// Stands in for EnsureThat (not served by any registry here): the entry points the parts call.
namespace EnsureThat
{
    public static class Ensure
    {
        public static StringArg String { get; } = new StringArg();

        public static GuidArg Guid { get; } = new GuidArg();

        public static Param<T> That<T>(T value, string name = null) => new Param<T>(name, value);
    }

    public static class EnsureThatValueExtensions
    {
        /// <summary>value.Ensure(name) and value.EnsureThat(name): the same as Ensure.That(value, name).</summary>
        public static Param<T> Ensure<T>(this T value, string name = null) => new Param<T>(name, value);

        public static Param<T> EnsureThat<T>(this T value, string name = null) => new Param<T>(name, value);
    }

    public struct Param<T>
    {
        public readonly string Name;
        public readonly T Value;

        public Param(string name, T value)
        {
            Name = name;
            Value = value;
        }
    }
}
