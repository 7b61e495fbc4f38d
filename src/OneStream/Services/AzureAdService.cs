/*
 * Obtains OAuth access tokens from the Microsoft identity platform token endpoint of the binding's
 * tenant, using either the application's client credentials or a user's name and password. Both
 * public overloads build the same base request in CreateRequest and add their own grant fields.
 * ExecuteRequestAsync then sends the request and turns transport errors and non-200 responses into
 * AuthenticationException. On success it maps the snake_case JSON body onto Token.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Text;
using System.Threading.Tasks;
using Common;
using EnsureThat;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using OneStream.Bindings;
using OneStream.Models;
using Prism.Logging;
using RestSharp;
using Common.Extensions;

namespace OneStream.Services
{
    internal sealed class AzureAdService : IAzureAdService
    {
        private readonly ILoggerFacade _logger;

        public AzureAdService(ILoggerFacade logger)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _logger = logger;
        }

        public async Task<Token> GetTokenAsync(OneStreamBinding binding)
        {
            _logger.Info("Getting token...");

            var request = CreateRequest(binding);

			// Client-credentials grant: the token is issued to the application itself, identified
			// only by the Basic header.
			request.AddParameter("grant_type", "client_credentials");

			return await ExecuteRequestAsync(binding, request);
        }

        public async Task<Token> GetTokenAsync(OneStreamBinding binding, UserLoginInfo loginInfo)
        {
            _logger.Info("Getting token with credentials...");

            var request = CreateRequest(binding);

            // Resource-owner password grant: the user's credentials travel as form fields beside
            // the application's Basic header.
            request.AddParameter("grant_type", "password");
            request.AddParameter("username", loginInfo.UserName);
            request.AddParameter("password", loginInfo.Password);

            return await ExecuteRequestAsync(binding, request);
        }

        private static RestRequest CreateRequest(OneStreamBinding binding)
        {
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            // Id and secret are joined with a colon and Base64-encoded per HTTP Basic
            // authentication, e.g. "app" and "s" become "app:s" before encoding.
            request.AddHeader("Authorization", $"Basic {Convert.ToBase64String(Encoding.UTF8.GetBytes($"{binding.AzureAdApplicationId}:{binding.AzureAdApiSecret}"))}");
            // The /.default suffix asks for the permissions configured for the resource at
            // AzureAdApplicationUri.
            request.AddParameter("scope", $"{binding.AzureAdApplicationUri}/.default");
            return request;
        }

        private async Task<Token> ExecuteRequestAsync(OneStreamBinding binding, IRestRequest request)
        {
            // A new client per call, waiting at most one minute (60000 ms).
            var restClient = new RestClient($"https://login.microsoftonline.com/{binding.AzureAdTenantId}/oauth2/v2.0/token")
            {
                Timeout = (int)TimeSpan.FromMinutes(1).TotalMilliseconds,
            };
            var response = await restClient.ExecuteTaskAsync(request);
            
            // A set ErrorMessage means the call itself failed, so it is reported before the status
            // code is looked at.
            if (response.ErrorMessage != null)
            {
                _logger.Error($"[{"AzureAdService"}] " + response.ErrorMessage);
                throw new AuthenticationException(response.ErrorMessage);
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                var error = JObject.Parse(response.Content);
                _logger.Error($"[{"AzureAdService"}] {response.StatusCode}: {error}");
				// Uses error_description when present, otherwise the whole JSON, and keeps only
				// its first line.
				throw new AuthenticationException(ParseStringMessage(error["error_description"]?.Value<string>() ?? error.ToString()).First());
			}

            return JsonConvert
                .DeserializeObject<Token>(response.Content, new JsonSerializerSettings { ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() }, Formatting = Formatting.Indented });
        }

        private static System.Collections.Generic.IReadOnlyList<string> ParseStringMessage(string content)
        {
            // Strips one pair of enclosing quotes, then splits on the literal text backslash-r
            // backslash-n, so "Bad\r\nTrace" in quotes yields Bad and Trace.
            string result = !string.IsNullOrWhiteSpace(content)
                ? content.Length >= 2 && content.First() == '"' && content.Last() == '"'
                    ? content.Substring(1, content.Length - 2)
                    : content
                : string.Empty;

            return result.Split(new[] { "\\r\\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
