/*
 * Calls the OneStream API. It checks that a binding, server or application can be reached, logs
 * on, and reads cubes, scenario types, dimension metadata, and buffer or cell values for a query
 * string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OneStream.Bindings;
using OneStream.Models;
using RestSharp;

namespace OneStream.Services
{
    public interface IOneStreamApiService
    {
        /// <summary>
        /// The create-binding dialog calls this after getting a token and ignores an
        /// AuthenticationException from it.
        /// </summary>
        void PingBinding(OneStreamBinding binding);

        Task PingServerAsync(OneStreamBinding binding, string application, Token token);

        Task PingApplicationAsync(OneStreamDataConnection connection);

        void Logon(OneStreamDataConnection connection);

        IReadOnlyList<OneStreamCube> GetCubes(OneStreamDataConnection connection);

        IReadOnlyList<string> GetScenarioTypes(OneStreamDataConnection connection);

        EntityDimensionMetadata GetEntityDimensionMetadata(OneStreamDataConnection connection);

        DimensionMetadata GetDimensionMetadata(OneStreamDataConnection connection, OneStreamDimension dimension);

        IReadOnlyList<BufferValue> RetrieveBufferValues(OneStreamDataConnection connection, string query);

        IReadOnlyList<CellValue> RetrieveCellValues(OneStreamDataConnection connection, string query);
    }
}
