/*
 * Contract for a dimension script that may be absent, returned as Option.
 */
using SuccincT.Options;

namespace Sql.Services
{
    internal interface IDimensionScriptGenerator
    {
        Option<string> TryGenerate();
    }
}
