// Stands in for Omu.ValueInjecter's InjectFrom extensions (not served by any registry here):
// copy a source's property values onto an existing target through an injection.
using Omu.ValueInjecter.Injections;

namespace Omu.ValueInjecter
{
    public static class StaticValueInjecter
    {
        /// <summary>Copies every property whose name and type match (LoopInjection).</summary>
        public static object InjectFrom(this object target, object source)
            => target.InjectFrom(new LoopInjection(), source);

        public static object InjectFrom<T>(this object target, object source)
            where T : IValueInjection, new()
            => target.InjectFrom(new T(), source);

        public static object InjectFrom(this object target, IValueInjection injection, object source)
        {
            injection.Map(source, target);
            return target;
        }
    }
}
