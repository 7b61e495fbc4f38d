/*
 * Gets an Azure AD token for a binding, optionally with explicit user login details.
 */
using System.Threading.Tasks;
using Common;
using OneStream.Bindings;
using OneStream.Models;

namespace OneStream.Services
{
    public interface IAzureAdService
    {
        Task<Token> GetTokenAsync(OneStreamBinding binding);

        Task<Token> GetTokenAsync(OneStreamBinding binding, UserLoginInfo loginInfo);
    }
}
