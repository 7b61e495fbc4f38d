#region Usings

using System.Windows.Markup;

#endregion

namespace Common
{
    public interface IIdentity<out T>
    {
        /// <summary>
        /// Covariant id type.
        /// </summary>
        T Id { get; }
    }

    /// <summary>
    /// Identity keyed by a Guid.
    /// </summary>
    public interface IIdentity : IIdentity<System.Guid>
    {
    }
}
