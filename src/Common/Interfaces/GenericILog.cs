using log4net;
using log4net.Core;

namespace Common.Interfaces
{
    /// <summary>
    /// The log4net logger named after T, for the container to inject into T's constructor or
    /// [Dependency] property.
    /// </summary>
    public sealed class GenericILog<T> : LogImpl
    {
        public GenericILog()
            : base(LogManager.GetLogger(typeof(T)).Logger)
        {
        }
    }
}
