// Stands in for Omu.ValueInjecter's LoopInjection (not served by any registry here): copies each
// readable source property onto the writable target property of the same name and type.
using System.Linq;

namespace Omu.ValueInjecter.Injections
{
    public class LoopInjection : IValueInjection
    {
        private readonly string[] _ignoredProps;

        public LoopInjection() : this(new string[0])
        {
        }

        protected LoopInjection(string[] ignoredProps)
        {
            _ignoredProps = ignoredProps;
        }

        public object Map(object source, object target)
        {
            var targetProps = Props.Writable(target.GetType()).ToList();
            foreach (var sourceProp in Props.Readable(source.GetType()))
            {
                if (_ignoredProps.Contains(sourceProp.Name))
                {
                    continue;
                }

                var targetProp = targetProps.FirstOrDefault(t => t.Name == sourceProp.Name && t.PropertyType == sourceProp.PropertyType);
                targetProp?.SetValue(target, sourceProp.GetValue(source));
            }

            return target;
        }
    }
}
