/*
 * Wraps an ADOMD.NET cube definition and exposes its name and its dimensions. Each read of
 * Dimensions builds a new list of dimension proxies, with enumeration run through the base class's
 * HandleExceptions.
 */
using System.Collections.Generic;
using System.Linq;
using Essbase.Data.Interfaces;
using Microsoft.AnalysisServices.AdomdClient;
using EnsureThat;

namespace Essbase.Data.Adomd
{
    internal sealed class AdomdCubeDefProxy : AdomdProxyBase, IEssbaseCube
    {
        private readonly CubeDef _instance;

        public AdomdCubeDefProxy(CubeDef instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            _instance = instance;
        }

        public string Name => _instance.Name;

        public IReadOnlyCollection<IEssbaseDimension> Dimensions => HandleExceptions(
            () => _instance.Dimensions.Cast<Dimension>().Select(d => new AdomdDimensionProxy(d))
                .ToList());
    }
}
