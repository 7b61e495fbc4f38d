/*
 * Holds one application's cubes keyed by database name, the bottom level of the server,
 * application and database metadata tree.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;

namespace Essbase.Data.Web.Internal.Metadata
{
    internal sealed class ApplicationMetadata
    {
        private readonly IDictionary<string, WebCubeProxy> _cubes = new Dictionary<string, WebCubeProxy>();

        public WebCubeProxy this[string databaseName]
        {
            get
            {
                Ensure.That(databaseName, nameof(databaseName)).IsNotNull();
                return _cubes.TryGetValue(databaseName);
            }
        }

        public IReadOnlyCollection<string> CubesNames => _cubes.Values
            .Select(c => c.DatabaseName)
            .Order()
            .ToReadOnly();

        public void AddCube(WebCubeProxy cube)
        {
            Ensure.That(cube, nameof(cube)).IsNotNull();
            // Dictionary.Add throws ArgumentException for a database name already added, so each
            // name maps to exactly one cube.
            _cubes.Add(cube.DatabaseName, cube);
        }
    }
}
