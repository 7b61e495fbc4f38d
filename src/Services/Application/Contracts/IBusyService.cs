/*
 * Looks up busy states by key and hands out tokens that mark them busy.
 */
namespace Services.Application.Contracts
{
    public interface IBusyService
    {
        BusyState GetBusyState(string key);

        BusyStateToken GetBusyStateToken(string key, string busyMessage = null);
    }
}
