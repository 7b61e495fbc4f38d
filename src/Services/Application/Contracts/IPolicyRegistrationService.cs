/*
 * Registers retry policies under a key, by a retry count or by a params list of values in seconds.
 */
namespace Services.Application.Contracts
{
    public interface IPolicyRegistrationService
    {
        void RegisterRetryPolicy(string policyKey, int retriesCount);

        void RegisterRetryPolicy(string policyKey, params int[] seconds);
    }
}
