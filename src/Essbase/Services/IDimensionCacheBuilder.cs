using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Collections;
using Essbase.ConfigureParameters;
using Essbase.Data.Exceptions;
using Essbase.Data.Interfaces;
using Prism.Logging;

namespace Essbase.Services
{
    /// <summary>
    /// What DimensionCacheBuilder offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IDimensionCacheBuilder
    {
        (IReadOnlyCollection<EssbaseDimension> Dimensions, bool FingerprintAltered) CreateDimensionCache( EssbaseDataConnection connection, bool shouldFingerPrintBeMatched);
    }
}
