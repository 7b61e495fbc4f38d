/*
 * Loads the members of every dimension for a connection when constructed, and turns each into a
 * tree-shaped cache. Each dimension in OneStreamDimension.All is requested from the API service,
 * with Entity using its own call whose rows are widened to the common member type. A dimension
 * whose retrieval throws InvalidOperationException is logged and left out. For such a dimension,
 * HasDimension reports false and GetTree throws. BuildTree links the child-parent rows under a
 * "Root" node and hands out only that node's children.
 */
using System.Collections.Generic;
using System.Linq;
using OneStream.Services;
using OneStream.SingleDataAdaptorConfiguration;
using Common.Extensions;
using Prism.Logging;
// ReSharper disable StyleCop.SA1652

namespace OneStream.Models
{
    public sealed class Metadata
    {
        private readonly IOneStreamApiService _oneStreamApiService;
        private readonly ILoggerFacade _logger;
        private readonly Dictionary<OneStreamDimension, OneStreamMemberCache> _cacheByDimension = new Dictionary<OneStreamDimension, OneStreamMemberCache>();

        public Metadata(OneStreamDataConnection connection, IOneStreamApiService oneStreamApiService, ILoggerFacade logger)
        {
            _oneStreamApiService = oneStreamApiService;
            _logger = logger;

            foreach (var dimension in OneStreamDimension.All)
            {
                var dimensionMetadata = TryRetrieveDimension(connection, dimension);
                if (dimensionMetadata != null)
                {
                    _cacheByDimension.Add(dimension, BuildTree(dimensionMetadata, dimension));
                }
            }
        }

        public IReadOnlyDictionary<OneStreamDimension, OneStreamMemberCache> Cache => _cacheByDimension;

        private DimensionMetadata TryRetrieveDimension(OneStreamDataConnection connection, OneStreamDimension dimension)
        {
            try
            {
                if (dimension == OneStreamDimension.Entity)
                {
                    var entityMetadata = _oneStreamApiService.GetEntityDimensionMetadata(connection);
                    // The type argument upcasts entity rows to the common member info, so they fit
                    // DimensionMetadata; the UD defaults stay on the objects.
                    return new DimensionMetadata {DimensionTable = entityMetadata.DimensionTable.ToList<OneStreamMemberInfo>() };
                }

                return _oneStreamApiService.GetDimensionMetadata(connection, dimension);
            }
            catch (System.InvalidOperationException)
            {
                _logger.Error("Empty dimension. Previous exception is expected.");
                return null;
            }
        }

        private OneStreamMemberCache BuildTree(DimensionMetadata dimensionMetadata, OneStreamDimension dimension)
        {
            var dictionary = new Dictionary<string, MemberViewModel>();
            foreach (var dm in dimensionMetadata.DimensionTable)
            {
                // Nodes are keyed by child name, so a repeated child name keeps the info from its
                // last row.
                dictionary[dm.Child] = new MemberViewModel(dimension) { MemberInfo = dm };
            }

            // A synthetic "Root" node is created when no row names one, so rows whose parent is
            // unknown still have somewhere to attach.
            if (!dictionary.TryGetValue("Root", out var root))
            {
                dictionary.Add("Root", root = new MemberViewModel(dimension) { MemberInfo = new OneStreamMemberInfo { Child = "Root" } });
            }

            foreach (var dm in dimensionMetadata.DimensionTable)
            {
                // A row that names itself as parent is not linked, so that member is attached only
                // if another row gives it a different parent.
                if (dm.Child == dm.Parent)
                {
                    continue;
                }

                // For rows (A under Root), (B under A) and (C under Z, with Z unknown), A and B
                // attach with Parent set. C goes under root but its Parent stays null.
                if (dictionary.TryGetValue(dm.Parent, out MemberViewModel parent))
                {
                    parent.Children.Add(dictionary[dm.Child]);
                    dictionary[dm.Child].Parent = parent;
                }
                else
                {
                    // ReSharper disable once PossibleNullReferenceException
                    root.Children.Add(dictionary[dm.Child]);
                }
            }

            // Top-level nodes drop their link to root, so the returned cache never reaches the
            // root node itself.
            foreach (var child in root.Children)
            {
                child.Parent = null;
            }

            return new OneStreamMemberCache(root.Children);
        }

        public OneStreamMemberCache GetTree(OneStreamDimension dimension)
        {
            // This throws KeyNotFoundException for a dimension that failed to load, so check
            // HasDimension first.
            return Cache[dimension];
        }

        public bool HasDimension(OneStreamDimension dimension)
        {
            return Cache.ContainsKey(dimension);
        }
    }
}
