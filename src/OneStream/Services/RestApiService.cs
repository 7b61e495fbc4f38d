/*
 * Sends requests to the REST API at the binding's API url and turns the replies into typed results
 * or exceptions. Each call builds a client for that url joined with the request's name, plus a
 * POST whose JSON body is the request's Json object, authorised from the token. The sync and async
 * paths share this setup and the same reply handling. ProcessResponse checks transport errors and
 * status codes in a fixed order so each failure kind maps to its own exception, and only a 200
 * reply is deserialised.
 */
using Common.Extensions;
using EnsureThat;
using Newtonsoft.Json;
using OneStream.Bindings;
using OneStream.Models;
using OneStream.Properties;
using Prism.Logging;
using static OneStream.Services.RestApi;
using static OneStream.Services.RestApi.DataProvider;

using RestSharp;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace OneStream.Services
{
    internal sealed class RestApiService : IRestApiService
    {
        private readonly ILoggerFacade _logger;

        public RestApiService(ILoggerFacade logger)
        {
            Ensure.That(logger, "logger").IsNotNull();
            _logger = logger;
        }

        public RestResponse<T> ExecuteRequest<T>(OneStreamDataConnection connection, RequestBase apiRequest)
        {
            return ExecuteRequest<T>(connection.Binding, connection.Application, connection.Token, apiRequest);
        }

        public RestResponse<T> ExecuteRequest<T>(OneStreamBinding binding, string application, Token token, RequestBase apiRequest)
        {
            RestClient client = CreateClient(binding, apiRequest);
            RestRequest request = CreateRequest(binding, application, token, apiRequest);

            IRestResponse response = client.Execute(request);
            return ProcessResponse<T>(response, apiRequest);
        }

        public async Task<RestResponse<T>> ExecuteRequestAsync<T>(OneStreamBinding binding, string application, Token token, RequestBase apiRequest)
        {
            RestClient client = CreateClient(binding, apiRequest);
            RestRequest request = CreateRequest(binding, application, token, apiRequest);

            IRestResponse response = await client.ExecuteTaskAsync(request);
            return ProcessResponse<T>(response, apiRequest);
        }

        /// <summary>
        /// new Uri(base, relative) follows standard relative resolution: if the API url lacks a
        /// trailing slash, its last path segment is replaced by the request name rather than
        /// appended to.
        /// </summary>
        private static RestClient CreateClient(OneStreamBinding binding, RequestBase apiRequest)
        {
            Uri baseUri = new Uri(binding.OneStreamApiUrl);
            Uri fullUri = new Uri(baseUri, apiRequest.Name);

            RestClient client = new RestClient(fullUri);
            // One minute, which comes to 60000 milliseconds, per request.
            client.Timeout = (int)TimeSpan.FromMinutes(1).TotalMilliseconds;   
            return client;
        }

        private static RestRequest CreateRequest(OneStreamBinding binding, string application, Token token, RequestBase apiRequest)
        {
            // These two fields are set on apiRequest itself, before its Json is serialised below,
            // so every call changes the request object it is given.
            apiRequest.BaseWebServerUrl = binding.OneStreamServerUrl;
            apiRequest.ApplicationName = application;

            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", $"{token.TokenType} {token.AccessToken}");
            request.AddParameter("application/json", JsonConvert.SerializeObject(apiRequest.Json), ParameterType.RequestBody);
            return request;
        }

        private RestResponse<T> ProcessResponse<T>(IRestResponse response, RequestBase apiRequest)
        {
            // The checks run in this order: 405 first, then any transport error in ErrorMessage,
            // then 500, 503 and 404, and last any other non-200 code, which becomes an
            // AuthenticationException. RestApiServiceWithTokenRefreshing relies on that exception
            // type and its message text to spot an expired token.
            if (response.StatusCode == HttpStatusCode.MethodNotAllowed)
            {
                _logger.Error("[RestApiService] " + response.Content);
                throw new WebException(Resources.ServerNotFoundErrorMessage);
            }

            if (response.ErrorMessage != null)
            {
                _logger.Error("[RestApiService] " + response.ErrorMessage);

                // A failed connection is told apart from other transport errors only by this
                // message text; every other transport error is reported as an
                // AuthenticationException.
                if (response.ErrorMessage.Contains("Unable to connect to the remote server"))
                    throw new InvalidOperationException(response.ErrorMessage);

                throw new AuthenticationException(response.ErrorMessage);
            }


            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                _logger.Error($"[{nameof(RestApiService)}] {HttpStatusCode.InternalServerError}: {response.Content}");
                // Only the last line of the parsed body becomes the message; a body holding two
                // escaped lines keeps just the second.
                throw new InvalidOperationException(ParseStringMessage(response.Content).Last());
            }

            if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                _logger.Error("[RestApiService] " + response.Content);
                throw new WebException(Resources.ServiceUnavailableErrorMessage);
            }

            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                _logger.Error("[RestApiService] " + response.Content);
                throw new WebException(string.Join(Environment.NewLine, ParseStringMessage(response.Content)));
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                _logger.Error("[RestApiService] " + response.Content);

                throw new AuthenticationException(string.Join(Environment.NewLine, ParseStringMessage(response.Content)));
            }

            // A literal "null" body for a data-set request is reported as a missing-adapter
            // exception carrying the request's adapter name.
            if (response.Content == "null" && apiRequest is GetAdoDataSetForAdapter getDataSetApiRequest)
            {
                _logger.Error("[RestApiService] NULL content!");
                throw OneStreamMissingAdapterException.ByAdapterName(getDataSetApiRequest.AdapterName);
            }

            // RestSharp's explicit conversion turns the untyped reply into a RestResponse<T>,
            // whose Data is filled next.
            RestResponse<T> typedResponse = (RestResponse<T>)(RestResponse)response;

            // For string results, the body is unwrapped and its escaped line breaks become
            // Environment.NewLine; any other T is deserialised from JSON.
            if (typeof(T) == typeof(string))
                typedResponse.Data = (T)(object)string.Join(Environment.NewLine, ParseStringMessage(response.Content));
            else
                typedResponse.Data = JsonConvert.DeserializeObject<T>(response.Content);
                        
            return typedResponse;
        }

        /// <summary>
        /// Unwraps a JSON string literal sent as the body. One pair of outer quotes is removed, or
        /// failing that an outer pair of backslash-quote. The text is then split on the literal
        /// four characters backslash, r, backslash, n, not on real line breaks. Empty pieces are
        /// dropped, so blank or whitespace content gives an empty list. A body of a quote, a, \r\n,
        /// b and a closing quote gives the two entries a and b.
        /// </summary>
        private static IReadOnlyList<string> ParseStringMessage(string content)
        {
            const string jsonNewLineDelimiter = @"\r\n";

            string jsonContent = string.IsNullOrWhiteSpace(content) ? string.Empty :
                content.Length >= 2 && content.First() == '"' && content.Last() == '"' ? content.Substring(1, content.Length - 2) :
                content.Length >= 4 && content.StartsWith(@"\""") && content.EndsWith(@"\""") ? content.Substring(2, content.Length - 4) :
                content;

            return jsonContent.Split(new[] { jsonNewLineDelimiter }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
