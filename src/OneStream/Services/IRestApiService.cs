/*
 * Executes RestApi requests and deserializes the responses to T. A request goes either through a
 * data connection or through a binding, application name and token, and the latter also has an
 * async form.
 */
using System.Threading.Tasks;
using OneStream.Bindings;
using OneStream.Models;
using RestSharp;

namespace OneStream.Services
{
    internal interface IRestApiService
    {
        RestResponse<T> ExecuteRequest<T>(OneStreamDataConnection connection, RestApi.RequestBase apiRequest);

        RestResponse<T> ExecuteRequest<T>(OneStreamBinding binding, string application, Token token,
            RestApi.RequestBase apiRequest);

        Task<RestResponse<T>> ExecuteRequestAsync<T>(OneStreamBinding binding, string application, Token token,
            RestApi.RequestBase apiRequest);
    }
}
