// Stands in for Omu.ValueInjecter's injection contract (not served by any registry here).
namespace Omu.ValueInjecter.Injections
{
    public interface IValueInjection
    {
        object Map(object source, object target);
    }
}
