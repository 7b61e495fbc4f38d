// Stands in for Omu.ValueInjecter's PropertyInjection (not served by any registry here): the
// LoopInjection copy, leaving the named properties as they are on the target.
namespace Omu.ValueInjecter.Injections
{
    public class PropertyInjection : LoopInjection
    {
        public PropertyInjection(string[] ignoredProps) : base(ignoredProps)
        {
        }
    }
}
