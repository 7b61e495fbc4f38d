/*
 * Contract for rewriting namespaces inside an input string and returning the updated text.
 */
namespace Services.Application.Contracts
{
    public interface ILegacyNamespacesService
    {
        string UpdateNamespaces(string input);
    }
}
