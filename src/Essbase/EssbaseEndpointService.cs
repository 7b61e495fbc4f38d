/*
 * Checks that an Essbase endpoint can be reached and opens connections to it. IsWebServiceEndpoint
 * picks the route: an endpoint with '?' always goes through the web connection factory, and one
 * without it does so unless the legacy method setting is on, in which case the ADOMD factory is
 * used. When CheckUrlBeforeConnecting is on and the endpoint is a web-service one, Ping first
 * sends a HEAD request to the data source service URL and then tries a real connection with the
 * ping credentials. Failures in either step surface as EssbaseEndpointException, and the busy
 * message shown for each step is swapped back at the end.
 */
using System;
using System.Net;
using System.Linq;
using EnsureThat;
using Common;
using Common.Extensions;
using Prism.Logging;
using Essbase.Data.Exceptions;

namespace Essbase
{
    /// <summary>
    /// Сервис эндпоинта подключения к essbase
    /// </summary>
    internal sealed class EssbaseEndpointService : IEssbaseEndpointService
    {
        private readonly ILoggerFacade _logger;
        private readonly ConnectionFactories.IAdomdConnectionFactory _adomdConnectionFactory;
        private readonly ConnectionFactories.IWebConnectionFactory _webConnectionFactory;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="logger">Сервис журналирования.</param>
        public EssbaseEndpointService(
            ILoggerFacade logger,
            ConnectionFactories.IAdomdConnectionFactory adomdConnectionFactory,
            ConnectionFactories.IWebConnectionFactory webConnectionFactory)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(adomdConnectionFactory, nameof(adomdConnectionFactory)).IsNotNull();
            Ensure.That(webConnectionFactory, nameof(webConnectionFactory)).IsNotNull();

            _logger = logger;
            _adomdConnectionFactory = adomdConnectionFactory;
            _webConnectionFactory = webConnectionFactory;
        }

        /// <inheritdoc />
        public void Ping(string endpoint, global::Services.Application.Contracts.BusyState busyState)
        {
            Ensure.That(endpoint, nameof(endpoint)).IsNotNullOrWhiteSpace();

            // Ping returns without doing anything when the check is turned off, or when the
            // endpoint has no '?' and the legacy ADOMD method is enabled.
            if (!EssbaseAppSettings.Current.CheckUrlBeforeConnecting || !IsWebServiceEndpoint(endpoint))
                return;

            // The value returned by ChangeMessage is kept and handed back to ChangeMessage after
            // both steps. If either step throws, that restore is skipped.
            var lastMessage = busyState?.ChangeMessage(string.Format(Properties.Resources.PingServerUrlBusyMessage, GetServiceUrl(endpoint)));

            // The service is checked before the server. A non-timeout failure here throws, so
            // PingServer is never reached.
            PingService(endpoint);

            busyState?.ChangeMessage(string.Format(Properties.Resources.PingServerBusyMessage, GetServerName(endpoint), GetServerUrl(endpoint)));

            PingServer(endpoint);

            busyState?.ChangeMessage(lastMessage);
        }

        /// <inheritdoc />
        public Essbase.Data.Interfaces.IEssbaseConnection CreateConnection(string endpoint, string userName, string password)
        {
            Ensure.That(endpoint, nameof(endpoint)).IsNotNullOrWhiteSpace();
            Ensure.That(userName, nameof(userName)).IsNotNullOrWhiteSpace();
            Ensure.That(password, nameof(password)).IsNotNull();

            return
                IsWebServiceEndpoint(endpoint) ?
                _webConnectionFactory.Create(endpoint, userName, password) :
                _adomdConnectionFactory.Create(endpoint, userName, password);
        }

        /// <summary>
        /// Присоединение по службе web-сервисом
        /// </summary>
        /// <param name="endpoint">Эндпоинт Essbase Server</param>
        private void PingService(string endpoint)
        {
            var url = GetServiceUrl(endpoint);
            var request = CreateHttpWebRequest(url);

            _logger.Info($"Started ping '{url}' service");

            try
            {
                // Only whether the HEAD request completes without a WebException matters; the
                // response is disposed at once.
                using (request.GetResponse())
                { }
            }
            catch (WebException e)
            {
                _logger.Error($"An error occurred when ping '{url}' service: {e}");

                // для таймаутов исключение не выбрасываем
                if (!e.Message.Contains("timed out"))
                {
                    // A WebException whose message contains "timed out" is logged but swallowed,
                    // so Ping carries on to the server step. The match is on the message text, not
                    // on the exception status.
                    throw new EssbaseEndpointException(
                        string.Format(Properties.Resources.EssbaseEndpointPingFailedMessage, url.Host, e.Message));
                }
            }
            finally
            {
                _logger.Info($"Finished ping '{url}' service");
            }
        }

        private static Uri GetServiceUrl(string endpoint)
        {
            var url = endpoint.Split('?').First().Trim().TrimEnd('/');
            var link = url + CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.DatasourceServiceUrl;
            return new Uri(link);
        }

        private static string GetServerUrl(string endpoint)
        {
            return endpoint.Split('?').First();
        }

        private static string GetServerName(string endpoint)
        {
            // The name is the text after the last '?'; for "url?a?b" it is "b".
            return endpoint.Contains('?') ? endpoint.Split('?').Last() : "(auto-resolving name)";
        }

        private HttpWebRequest CreateHttpWebRequest(Uri url)
        {
            // Создаем запрос
            var request = (HttpWebRequest)WebRequest.Create(url);

            // Отключаем возможность переадресации
            request.AllowAutoRedirect = false;

            // Значения в запросе
            request.Method = "HEAD";
            // The timeout is in milliseconds, so the request waits at most 15 seconds. Expiry then
            // falls into the timeout case in PingService.
            request.Timeout = 15000;
            request.ServicePoint.Expect100Continue = false;
            return request;
        }

        /// <summary>
        /// Присоединение к серверу
        /// </summary>
        /// <param name="endpoint">Эндпоинт Essbase Server</param>
        private void PingServer(string endpoint)
        {
            void LogPingServerError(Exception e)
            {
                _logger.Error($"An error occurred when ping '{endpoint}' server: {e}");
            }

            _logger.Info($"Started ping '{endpoint}' server");

            try
            {
                // The returned connection is discarded; only the kind of exception thrown decides
                // the outcome.
                CreateConnection(endpoint, Essbase.Data.EssbaseDataConstants.PingUserName, Essbase.Data.EssbaseDataConstants.PingPassword);
            }
            /* на этом этапе доступность сервера уже проверена,
             * поэтому исключение EssbaseAuthenticationException игнорируем
             */
            catch (EssbaseAuthenticationException)
            { }
            catch (EssbaseServerResolvingException e)
            {
                LogPingServerError(e);

                // A resolving failure keeps its own message as it is, unlike the other cases,
                // which wrap theirs in a resource format.
                throw new EssbaseEndpointException(e.Message, e);
            }
            catch (EssbaseException e)
            {
                LogPingServerError(e);

                throw new EssbaseEndpointException(
                    string.Format(Properties.Resources.EssbaseServerPingFailedMessage, e.Message), e);
            }
            catch (Exception e)
            {
                LogPingServerError(e);

                // The inner message is added after a blank line, following the formatted text that
                // names the endpoint.
                throw new EssbaseEndpointException(
                    string.Format(Properties.Resources.EssbaseServerPingUnknownFailMessage, endpoint) + Environment.NewLine + Environment.NewLine + e.Message, e);
            }
            finally
            {
                _logger.Info($"Finished ping '{endpoint}' server");
            }
        }

        /// <summary>
        /// Получить значение, определяющее, необходима ли для эндпоинта подключения веб-служба
        /// </summary>
        /// <param name="endpoint">Эндпоинт Essbase Server</param>
        private static bool IsWebServiceEndpoint(string endpoint)
        {
            // A '?' in the endpoint forces the web route even when the legacy method is enabled.
            return endpoint.Contains('?') || !EssbaseAppSettings.Current.UseLegacyEssbaseConnectionMethod;
        }
    }
}
