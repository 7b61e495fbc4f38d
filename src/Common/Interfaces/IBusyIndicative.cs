/*
 * Anything with a settable IsBusy flag; it is the argument type of SetBusyIndicator on
 * busy-indicative commands.
 */
namespace Common.Interfaces
{
    public interface IBusyIndicative
    {
        bool IsBusy { get; set; }
    }
}
