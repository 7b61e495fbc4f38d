using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using OneStream.Bindings;
using OneStream.Models;
using static OneStream.Services.RestApi;
using static OneStream.Services.RestApi.Authentication;
using static OneStream.Services.RestApi.DataProvider;
using RestSharp;

namespace OneStream.Services
{
	/// <summary>
	/// Manages communication with OneStream.
	/// </summary>
	internal sealed class OneStreamApiService : IOneStreamApiService
	{
		private const string ScenarioTypeAdapterName = "da_ScenarioTypesRetrieval_AS";
		private const string DimensionAdapterName = "da_DimensionRetrieval_AS";
		private const string BufferValuesAdapterName = "da_DataCellsRetrieval_AS";
		private const string CellValuesAdapterName = "da_DataCellRetrieval_AS";

		private readonly IRestApiService _restApiService;

		/// <summary>
		/// A simple SQL request used to efficiently verify that an application is present and responsive.
		/// </summary>
		private static readonly RequestBase PingRequest = new GetAdoDataSetForSqlCommand("Select * from Cube", "Application");

		/// <summary>
		/// Initializes a new instance of the <see cref="OneStreamApiService"/> class.
		/// </summary>
		/// <param name="restApiService">The service that handles REST communication.</param>
		public OneStreamApiService(IRestApiService restApiService)
		{
			_restApiService = restApiService;
		}

		public void PingBinding(OneStreamBinding binding)
		{
			// Sends a placeholder token with the literal "{ping}" in the application slot, so this
			// call checks the server and logon endpoint rather than any application.
			_restApiService.ExecuteRequest<object>(binding, "{ping}", new Token { AccessToken = "Basic", TokenType = "Ping" }, new LogonAndReturnCookie());
		}

		/// <summary>
		/// Pings the specified server asynchronously.
		/// </summary>
		/// <param name="binding">The binding.</param>
		/// <param name="application">The application.</param>
		/// <param name="token">The token.</param>
		/// <returns>
		/// A <see cref="Task{T}" /> object, wrapping the result of the asynchronous operation execution.
		/// </returns>
		public async Task PingServerAsync(OneStreamBinding binding, string application, Token token)
		{
			await _restApiService.ExecuteRequestAsync<object>(binding, application, token, PingRequest);
		}
		
		/// <summary>
		/// Pings the application that the connection points to asynchronously.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <returns>
		/// A <see cref="Task{T}" /> object, wrapping the result of the asynchronous operation execution.
		/// </returns>
		public async Task PingApplicationAsync(OneStreamDataConnection connection)
		{
			await _restApiService.ExecuteRequestAsync<object>(connection.Binding, connection.Application, connection.Token, PingRequest);
		}

		public void Logon(OneStreamDataConnection connection)
		{
            var response = _restApiService.ExecuteRequest<string>(connection, new LogonAndReturnCookie());

            // Success is recognised only by this text prefix. Anything else is treated as a failed
            // logon.
            if (response.Data.StartsWith("Authentication succeeded."))
            {
                return;
			}

            // The message is cut to its first two period-separated sentences. A content with fewer
            // periods is passed whole.
            throw new AuthenticationException(string.Join(".", response.Content.Split('.').Take(2)));
		}

		public IReadOnlyList<OneStreamCube> GetCubes(OneStreamDataConnection connection)
		{
			// Same query as the ping request, here read back as the list of cubes.
			var request = new GetAdoDataSetForSqlCommand("Select * from Cube", "Application");
			var response = _restApiService.ExecuteRequest<RetrieveCubesResponse>(connection, request);
			return response.Data.ResultDataTableName;
		}

		#region Metadata

		public IReadOnlyList<string> GetScenarioTypes(OneStreamDataConnection connection)
		{
			// The scenario type adapter takes no parameters, hence the empty string.
			var request = new GetAdoDataSetForAdapter(ScenarioTypeAdapterName, string.Empty);
			var scenarioTypes = _restApiService.ExecuteRequest<RetrieveScenarioTypesResponse>(connection, request).Data;
			return scenarioTypes.Table.Select(t => t.ScenarioType).ToList();
		}

		/// <summary>
		/// Entity uses the same adapter and arguments as any other dimension, but is read into its
		/// own metadata type.
		/// </summary>
		public EntityDimensionMetadata GetEntityDimensionMetadata(OneStreamDataConnection connection)
		{
			// Adapter arguments are comma-separated name=value pairs. Cube, dimension type and
			// scenario type must all be set on the connection.
			var request = new GetAdoDataSetForAdapter(
				DimensionAdapterName,
				$"REST_CubeName={connection.Cube}, " +
				$"REST_DimType={OneStreamDimension.Entity.Name}, " +
				$"REST_ScenType={connection.ScenarioType}");
			return _restApiService.ExecuteRequest<EntityDimensionMetadata>(connection, request).Data;
		}
		
		public DimensionMetadata GetDimensionMetadata(OneStreamDataConnection connection, OneStreamDimension dimension)
		{
			var request = new GetAdoDataSetForAdapter(
				DimensionAdapterName,
				$"REST_CubeName={connection.Cube}, " +
				$"REST_DimType={dimension.Name}, " +
				$"REST_ScenType={connection.ScenarioType}");
			return _restApiService.ExecuteRequest<DimensionMetadata>(connection, request).Data;
		}

		/// <summary>
		/// The query text comes from QueryBuilder and is passed unchanged as the adapter
		/// parameters.
		/// </summary>
		public IReadOnlyList<BufferValue> RetrieveBufferValues(OneStreamDataConnection connection, string query)
		{
			var request = new GetAdoDataSetForAdapter(BufferValuesAdapterName, query);
			return _restApiService.ExecuteRequest<DataCellsRetrievalResponse>(connection, request).Data.Table;
		}
		
		public IReadOnlyList<CellValue> RetrieveCellValues(OneStreamDataConnection connection, string query)
		{
			var request = new GetAdoDataSetForAdapter(CellValuesAdapterName, query);
			return _restApiService.ExecuteRequest<ReadValueResponse>(connection, request).Data.CellTable;
		}
		#endregion
	}
}
