/*
 * Follows the Try pattern: the bool tells whether values were produced for the naming convention
 * and export format, and the out dictionary holds them keyed by parameter name.
 */
using System.Collections.Generic;
using Data;

namespace Services.Contracts
{
    public interface IExportedFileNameParamsProvider
    {

        bool TryGetParamValuesByName(FileNamingConvention fileNamingConvention, string exportFormat, out IReadOnlyDictionary<string, string> paramValuesByName);
    }
}
