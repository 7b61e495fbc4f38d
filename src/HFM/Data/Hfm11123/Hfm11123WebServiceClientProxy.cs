using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Description;
using EnsureThat;
using HFM.Data.Interfaces;
using Common.Extensions;
using GalveRia.HFMDataAdaptor.HFM11123WebService;
using Polly;
using Polly.Registry;

namespace HFM.Data.Hfm11123
{
	internal sealed class Hfm11123WebServiceClientProxy : IHfmWebServiceClientProxy
	{
		private readonly string _endpoint;
		private GalveRiaWebServiceClient _instance;
		private readonly IReadOnlyPolicyRegistry<string> _policyRegistry;

		public Hfm11123WebServiceClientProxy(string endpoint, IReadOnlyPolicyRegistry<string> policyRegistry)
		{
			Ensure.That(endpoint, nameof(endpoint)).IsNotNullOrWhiteSpace();
			Ensure.That(policyRegistry, nameof(policyRegistry)).IsNotNull();
			_endpoint = endpoint;
			_instance = new GalveRiaWebServiceClient(endpoint);
			_policyRegistry = policyRegistry;
			// The Credentials setter puts a ClientCredentials behavior on the new client's
			// endpoint, which the getter depends on.
			Credentials = new Credentials("username", "password");
		}

		public IReadOnlyCollection<string> GetClusterNames()
		{
			return PerformWithRetry(() => _instance.GetClusterNames());
		}

		public IReadOnlyCollection<string> GetApplicationNames(string clusterName)
		{
			Ensure.That(clusterName, nameof(clusterName)).IsNotNull();
			// Only the application names of the returned info records are kept.
			return PerformWithRetry(() => _instance.GetHFMApplicationInfo(clusterName).Select(ai => ai.ApplicationName).ToReadOnly());
		}

		public bool OpenApplication(string domain, string user, string password, string cluster, string application)
		{
			return PerformWithRetry(() => _instance.OpenApplication(domain, user, password, string.Empty, cluster, application));
		}

		public void CloseApplication()
		{
			PerformWithRetry(() => _instance.CloseApplication());
		}

		public IHfmApplicationMetadataCache GetApplicationMetadata()
		{
			// The proxy is built inside the retried lambda, so an exception thrown while building
			// it also passes through the retry policy.
			return PerformWithRetry(() => new Hfm11123ApplicationMetadataCacheProxy(_instance.GetApplicationMetadata()));
		}

		public string GetCellData(HfmPovData data)
		{
			return PerformWithRetry(() => _instance.GetCellData(data.ConvertToHfm11123()));
		}

		public IReadOnlyList<CellInfo> GetCellsInfo(IEnumerable<HfmPovData> data)
		{
			// Each POV costs two service calls, each retried on its own, under the operation keys
			// "GetCellData" and "GetCellText". The results keep input order, and the list is built
			// at once.
			return data.Select(povData => new CellInfo(GetCellData(povData), GetCellText(povData))).ToList();
		}

		public IReadOnlyCollection<IHfmCellTextLabelResult> GetCellText(HfmPovData data)
		{
			return PerformWithRetry(() => _instance.GetCellText(data.ConvertToHfm11123()).Select(t => new Hfm11123CellTextLabelResultProxy(t)).ToReadOnly());
		}

		public bool IsCustomDimensionValidForAccount(int accountId, HfmPovInfo customDimensionInfo, HfmPovInfo customMemberInfo)
		{
			// Only the ID values of the dimension and member are sent.
			return PerformWithRetry(() => _instance.IsCustomDimensionValidForAccount(accountId, customDimensionInfo.ID, customMemberInfo.ID));
		}

		public void Open()
		{
			PerformWithRetry(() =>
			{
				// A failed open faults the client, so the retry opens a new one with the same
				// credentials.
				if (_instance.State == CommunicationState.Faulted)
				{
					var credentials = Credentials;
					// The faulted client is aborted rather than closed, because Close on a faulted
					// WCF client throws.
					_instance.Abort();
					_instance = new GalveRiaWebServiceClient(_endpoint);
					Credentials = credentials;
				}

				_instance.Open();
			});
		}

		public void Abort()
		{
			PerformWithRetry(() => _instance.Abort());
		}

		public void Close()
		{
			PerformWithRetry(() => _instance.Close());
		}

		public Credentials Credentials
		{
			get
			{
				// The getter builds a new Credentials object from the endpoint's ClientCredentials
				// behavior on every read.
				return (Credentials) _instance.Endpoint.Behaviors.Find<ClientCredentials>();
			}
			set
			{
				// A KeyedByTypeCollection holds one behavior per type, and Add throws on a
				// duplicate, so the old entry is removed first.
				_instance.Endpoint.Behaviors.Remove<ClientCredentials>();
				_instance.Endpoint.Behaviors.Add((ClientCredentials) value);
			}
		}

		/// <summary>
		/// This reflects the current client, which changes after Open rebuilds it.
		/// </summary>
		public CommunicationState State => _instance.State;

		/// <summary>
		/// Always false for 11.1.2.3
		/// </summary>
		public bool NeedCredetialsForCluster => false;

		private void PerformWithRetry(Action action, [CallerMemberName] string operationKey = "")
		{
			// CallerMemberName fills operationKey with the calling method's name. For example,
			// CloseApplication passes "CloseApplication" into the Polly Context.
			GetPolicy().Execute(_ => action(), new Context(operationKey));
		}

		private T PerformWithRetry<T>(Func<T> action, [CallerMemberName] string operationKey = "")
		{
			return GetPolicy().Execute(_ => action(), new Context(operationKey));
		}

		private Policy GetPolicy()
		{
			// The policy is looked up on every call, so it must be registered under this key
			// before any method runs. Polly's Get throws if the key is missing.
			return _policyRegistry.Get<Policy>("HfmRetryPolicyKey");
		}
	}
}
