using System.Collections.Generic;
using System.Linq;
using Data;
using Sql.Models;

namespace Sql.Services
{
    /// <summary>
    /// Provides methods to operate on fixed tables extracted from SQL database.
    /// </summary>
    public interface ISqlFixedTableService
    {
        /// <summary>
        /// Gets values from SQL database mapped to tag anchors.
        /// </summary>
        /// <param name="importContext">Importing context.</param>
        /// <param name="anchors">Tag anchors.</param>
        /// <returns>List of extracted values.</returns>
        IReadOnlyList<string> GetValues(
            SqlFixedTableImportContext importContext,
            IReadOnlyCollection<ITagAnchor> anchors);
    }
}
