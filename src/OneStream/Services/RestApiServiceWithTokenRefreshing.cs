/*
 * Wraps RestApiService so that calls made with a connection survive an expired token. When the
 * inner call throws an AuthenticationException whose message holds the expiry text, the
 * connection's token is regenerated and the same call runs once more. The overloads that take an
 * explicit binding and token pass straight through with no retry.
 */
using Common.Extensions;
using Nito.AsyncEx;
using OneStream.Bindings;
using OneStream.Models;
using Prism.Logging;
using static OneStream.Services.RestApi;
using RestSharp;
using System;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace OneStream.Services
{
    internal sealed class RestApiServiceWithTokenRefreshing : IRestApiService
    {
        private readonly RestApiService _restApiService;
        private readonly ILoggerFacade _logger;

        public RestApiServiceWithTokenRefreshing(RestApiService restApiService, ILoggerFacade logger)
        {
            _restApiService = restApiService;
            _logger = logger;
        }

        public RestResponse<T> ExecuteRequest<T>(OneStreamDataConnection connection, RequestBase apiRequest)
        {
            return WithNonExpiredToken(connection, () => _restApiService.ExecuteRequest<T>(connection, apiRequest));
        }

        public RestResponse<T> ExecuteRequest<T>(OneStreamBinding binding, string application, Token token, RequestBase apiRequest)
        {
            return _restApiService.ExecuteRequest<T>(binding, application, token, apiRequest);
        }

        public async Task<RestResponse<T>> ExecuteRequestAsync<T>(OneStreamBinding binding, string application, Token token, RequestBase apiRequest)
        {
            return await _restApiService.ExecuteRequestAsync<T>(binding, application, token, apiRequest);
        }

        /// <summary>
        /// The token is regenerated synchronously through AsyncContext.Run, so this method stays
        /// blocking. For the connection overload, the retried func reads connection.Token again. A
        /// second failure propagates to the caller.
        /// </summary>
        private T WithNonExpiredToken<T>(OneStreamDataConnection connection, Func<T> func)
        {
            try
            {
                return func.Invoke();
            }
            catch (AuthenticationException e) when (IsTokenExpired(e))
            {
                _logger.Info("The token is expired! Generating new token...");
                AsyncContext.Run(new Func<Task>(connection.GenerateTokenAsync));
                return func.Invoke();
            }
        }

        /// <summary>
        /// Matched on message text only; RestApiService puts the server's body lines into that
        /// message for non-200 replies that no earlier check handles.
        /// </summary>
        private static bool IsTokenExpired(AuthenticationException e) => e.Message.Contains("The token is expired.");
    }
}
