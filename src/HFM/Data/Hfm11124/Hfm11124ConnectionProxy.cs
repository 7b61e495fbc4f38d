/*
 * Wraps the generated web service client for one endpoint. Each service call runs through a retry
 * policy fetched from a registry by a fixed key, and the whole retried call runs inside the
 * inherited exception handling. Calls that need credentials read the settable Credentials property
 * when they run. Open replaces a faulted client, opens a new one and warms it up, so the client
 * instance behind State can change over the proxy's lifetime. The metadata cache is built with
 * this proxy and loads through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using EnsureThat;
using HFM.Hfm11124WebService;
using Polly;
using Polly.Registry;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124ConnectionProxy : Hfm11124ExceptionHandler
    {
        #region Private Fields

        private readonly string _endpoint;
        /// <summary>
        /// Not readonly because Open replaces a faulted client with a new one.
        /// </summary>
        private HfmWebServiceClient _instance;
        private readonly IReadOnlyPolicyRegistry<string> _policyRegistry;

        #endregion

        #region Constructor

        public Hfm11124ConnectionProxy(string endpoint, IReadOnlyPolicyRegistry<string> policyRegistry)
        {
            Ensure.That(endpoint, nameof(endpoint)).IsNotNullOrWhiteSpace();
            Ensure.That(policyRegistry, nameof(policyRegistry)).IsNotNull();

            _endpoint = endpoint;
            _instance = new HfmWebServiceClient(endpoint);
            _policyRegistry = policyRegistry;

            // The cache receives this proxy and calls no service in its constructor; it loads only
            // when its Cache property is first read.
            Metadata = new Hfm11124MetadataCache(this);
        }

        #endregion

        #region Public Properties

        public Hfm11124MetadataCache Metadata { get; }

        /// <summary>
        /// Defaults to an empty user name and password.
        /// </summary>
        public Credentials Credentials { get; set; } = new Credentials(String.Empty, String.Empty);

        #endregion

        #region Public Methods

        public IReadOnlyCollection<string> GetClusterNames()
        {
            return PerformWithRetry(() => _instance.getClusterNames());
        }

        public IReadOnlyCollection<string> GetApplicationNames(string cluster)
        {
            // The lambda reads Credentials on every attempt, so each retry uses the current
            // values.
            return PerformWithRetry(() => _instance.getApplicationNames(Credentials.UserName, Credentials.Password, cluster));
        }

        public applicationSession OpenApplication(string cluster, string application)
        {
            return PerformWithRetry(() => _instance.openApplication(Credentials.UserName, Credentials.Password, cluster, application));
        }

        public void CloseApplication(applicationSession session)
        {
            PerformWithRetry(() => _instance.closeApplication(session));
        }

        public applicationMetadata GetApplicationMetadata(applicationSession session)
        {
            return PerformWithRetry(() => _instance.getApplicationMetadata(session));
        }

        public void Open()
        {
            PerformWithRetry(() =>
            {
                // Open and warm-up run in one retried action, so a timeout in the warm-up retries
                // the whole open. A failed open faults the client, so the retry opens a new one.
                if (_instance.State == CommunicationState.Faulted)
                {
                    // A faulted WCF client cannot be opened again, so it is aborted and replaced
                    // before the next attempt.
                    _instance.Abort();
                    _instance = new HfmWebServiceClient(_endpoint);
                }

                // Only a client in the Created state is opened; a client that is already open goes
                // straight to the warm-up call.
                if (_instance.State == CommunicationState.Created)
                {
                    _instance.Open();
                }

                // Warm up the underlying web service, preventing
                // further requests from timing out.
                //
                // This fixes the problem where opening the connection is
                // hampered by a timeout, which then results in unexpected
                // behavior when other, subsequent commands are sent.
                WarmUpWebService();
            });
        }

        public void Close()
        {
            PerformWithRetry(() => _instance.Close());
        }

        public IReadOnlyList<povData> GetCellData(applicationSession session, pov[] povs)
        {
            return PerformWithRetry(() => _instance.getCellData(session, povs));
        }

        public CommunicationState State => _instance.State;

        #endregion

        #region Private Methods

        /// <summary>
        /// CallerMemberName makes the operation key the calling method's name, for example
        /// "GetClusterNames", and that key is passed to Polly in the Context.
        /// </summary>
        private void PerformWithRetry(Action action, [CallerMemberName] string operationKey = "")
        {
            // HandleExceptions wraps the whole policy execution, so it sees an exception only
            // after the policy stops retrying.
            HandleExceptions(() => GetPolicy()
                .Execute(_ => action(),
                         new Context(operationKey)));
        }

        private T PerformWithRetry<T>(Func<T> action, [CallerMemberName] string operationKey = "")
        {
            return HandleExceptions(() => GetPolicy()
                .Execute(_ => action(),
                         new Context(operationKey)));
        }

        private Policy GetPolicy()
        {
            // The policy is looked up on every call; Polly's registry Get throws
            // KeyNotFoundException when the key is not registered.
            return _policyRegistry.Get<Policy>("HfmRetryPolicyKey");
        }

        private void WarmUpWebService()
        {
            // Calls the client directly rather than through PerformWithRetry, because Open already
            // runs it inside a retried action.
            _instance.getClusterNames();
        }

        #endregion
    }
}
