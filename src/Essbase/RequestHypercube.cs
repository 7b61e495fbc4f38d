/*
 * Turns a batch of data objects into a request hypercube. Parse collects each cached dimension's
 * member values into an axis, then Compile sorts the axes into single-member, uniform (only when
 * isPerfect) and non-uniform groups. Compile also builds lookup tables from member strings to
 * positions. GetIndex later uses those tables to map a data object to a flat position whose layout
 * follows the axis grouping QueryBuilder reads. GetIndex needs Compile to have run on a set that
 * contains the object.
 */
using Common.Extensions;
using Data;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable S3363 // Change this code to not construct log messages at the module level.

namespace Essbase
{
    /// <summary>
    /// Counts occurrences per distinct member string; Members and MemberCount reflect distinct
    /// values only.
    /// </summary>
    internal sealed class RequestAxis
    {
        private readonly Dictionary<string, int> _amountByMember = new Dictionary<string, int>();

        public RequestAxis( EssbaseDimension dimension )
        {
            Dimension = dimension;
        }

        public int MemberCount => _amountByMember.Count;

        public IReadOnlyCollection<string> Members => _amountByMember.Keys;

        public EssbaseDimension Dimension { get; }

        public void AddRange( IEnumerable<string> members )
        {
            foreach( var member in members )
            {
                Add( member );
            }
        }

        /// <summary>
        /// A repeated member raises its count instead of adding a key. A null member throws from
        /// the dictionary.
        /// </summary>
        public void Add( string member)
        {
            if ( _amountByMember.TryGetValue( member, out int previousValue ) )
            {
                _amountByMember[member] = previousValue + 1;
            }
            else
            {
                _amountByMember.Add( member, 1 );
            }
        }
    }

    internal class RequestHypercube
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger( typeof( RequestHypercube ) );

        /// <summary>
        /// Sorting by custom dimension name fixes the order Compile walks, and so which uniform or
        /// single axis is last.
        /// </summary>
        public IEnumerable<RequestAxis> Axes => _axes.OrderBy( a => a.Dimension.CustomDimension.Name );

        public IReadOnlyList<RequestAxis> SingleMemberAxes => _singleMemberAxes;

        public IReadOnlyList<RequestAxis> UniformAxes => _uniformAxes;

        public IReadOnlyList<RequestAxis> NonUniformAxes => _nonUniformAxes;

        public IReadOnlyCollection<string> NonUniformMembers => _indexByNonUniformMembers.Keys;

        private readonly List<RequestAxis> _axes = new List<RequestAxis>();
        private readonly List<RequestAxis> _singleMemberAxes = new List<RequestAxis>();
        private readonly List<RequestAxis> _uniformAxes = new List<RequestAxis>();
        private readonly List<RequestAxis> _nonUniformAxes = new List<RequestAxis>();
        private readonly List<EssbaseDimension> _nonUniformDimensions = new List<EssbaseDimension>();
        /// <summary>
        /// Key is the comma-joined member strings of one data object across the non-uniform
        /// dimensions; the value is the first-seen position.
        /// </summary>
        private readonly Dictionary<string, int> _indexByNonUniformMembers = new Dictionary<string, int>();
        /// <summary>
        /// For each uniform axis, maps each member string to its position in that axis's Members
        /// enumeration.
        /// </summary>
        private readonly Dictionary<RequestAxis, Dictionary<string, int>> _indexByUniformMember = new Dictionary<RequestAxis, Dictionary<string, int>>();

        /// <summary>
        /// Every data object adds one value per dimension, since blank paths map to "". An axis is
        /// therefore empty, and skipped with an error log, only when dataObjects is empty.
        /// </summary>
        public static RequestHypercube Parse(IReadOnlyCollection<IGenericDataObject> dataObjects, EssbaseDataConnection connection, bool isPerfect)
        {
            var requestHypercube = new RequestHypercube();

            Log.Debug( "[RequestHypercube] Dimension analysis..." );

            foreach( var dimension in connection.DimensionsCache )
            {
                var axis = new RequestAxis( dimension );
                axis.AddRange( dataObjects.Select( d => GetMemberValue( connection, dimension, d ) ) );

                Log.Debug( $"[RequestHypercube] Dimension: {dimension.CustomDimension.Name} ({dimension.CustomDimension.UniqueName}), members: {axis.MemberCount}" );

                if( axis.MemberCount != 0 )
                {
                    requestHypercube.Add( axis );
                }
                else
                {
                    Log.Error( $"Empty dimension {dimension.CustomDimension.Name}!" );
                }
            }

            Log.Debug( "[RequestHypercube] Dimension analysis completed." );

            requestHypercube.Compile( dataObjects, connection, isPerfect );

            return requestHypercube;
        }

        /// <summary>
        /// Mixed-radix index: non-uniform position varies fastest, then uniform axes from first to
        /// last. Example: uniform axes A (3 members, object at 2) and B (2 members, object at 1),
        /// with 4 non-uniform keys and the object at 3. The loop gives (1*3+2)=5, then 5*4+3=23. An
        /// object whose members were not compiled throws KeyNotFoundException.
        /// </summary>
        public int GetIndex(IGenericDataObject dataObject, EssbaseDataConnection connection ) 
        {
            var nonUniformMembers =  GetQueryDimensionMemberListForData( dataObject, _nonUniformDimensions, connection );
            var nonUniformIndex = _indexByNonUniformMembers[nonUniformMembers];

            var uniformIndices = UniformAxes
                .Select( a => _indexByUniformMember[a][GetMemberValue( connection, a.Dimension, dataObject )] )
                .ToList();

            int uniformIndex = 0;
            foreach( var z in uniformIndices.Zip( UniformAxes, ( i, a ) => new {i, a}).Reverse() )
            {
                uniformIndex *= z.a.MemberCount;
                uniformIndex += z.i;
            }
            uniformIndex *= _indexByNonUniformMembers.Count;
            uniformIndex += nonUniformIndex;

            return uniformIndex;
        }

        private void Add(RequestAxis axis)
        {
            _axes.Add(axis);
        }

        /// <summary>
        /// Exact ordinal string comparison of each cached dimension's resolved member against
        /// memberToSearch.
        /// </summary>
        public static bool HasMember(IGenericDataObject dataObject, EssbaseDataConnection connection, string memberToSearch )
        {
            return connection.DimensionsCache.Any( dimension => GetMemberValue( connection, dimension, dataObject ) == memberToSearch );
        }

        /// <summary>
        /// Clears and rebuilds every derived list and table, so the classification reflects only
        /// the axes added by Parse.
        /// </summary>
        private void Compile(IReadOnlyCollection<IGenericDataObject> dataObjects, EssbaseDataConnection connection, bool isPerfect )
        {
            _singleMemberAxes.Clear();
            _uniformAxes.Clear();
            _nonUniformAxes.Clear();

            Log.Debug( "[RequestHypercube] Axis compiling..." );

            foreach( var axis in Axes )
            {
                // A one-member axis always goes to the WHERE group. Without isPerfect, every
                // multi-member axis becomes non-uniform.
                if( axis.MemberCount == 1 )
                {
                    Log.Debug( $"[RequestHypercube] Axis {axis.Dimension.CustomDimension.Name} is single." );
                    _singleMemberAxes.Add( axis );
                }
                else if( isPerfect )
                {
                    Log.Debug( $"[RequestHypercube] Axis {axis.Dimension.CustomDimension.Name} is uniform." );
                    _uniformAxes.Add( axis );
                }
                else
                {
                    Log.Debug( $"[RequestHypercube] Axis {axis.Dimension.CustomDimension.Name} is non-uniform." );
                    _nonUniformAxes.Add( axis );
                }
            }

            // The first query axis is built from non-uniform members, so one axis is moved there:
            // the last uniform axis if any, otherwise the last single axis. With no axes at all,
            // Last() throws InvalidOperationException.
            if( !_nonUniformAxes.Any() )
            {
                Log.Debug( "[RequestHypercube] No non-uniform axes!" );
                if( _uniformAxes.Any() )
                {
                    Log.Debug( $"[RequestHypercube] Uniform axis {_uniformAxes.Last().Dimension.CustomDimension.Name} is now non-uniform!" );
                    _nonUniformAxes.Add( _uniformAxes.Last() );
                    _uniformAxes.Remove( _uniformAxes.Last() );
                }
                else
                {
                    Log.Debug( $"[RequestHypercube] Single axis {_singleMemberAxes.Last().Dimension.CustomDimension.Name} is now non-uniform!" );
                    _nonUniformAxes.Add( _singleMemberAxes.Last() );
                    _singleMemberAxes.Remove( _singleMemberAxes.Last() );
                }
            }

            _nonUniformDimensions.Clear();
            _nonUniformDimensions.AddRange(NonUniformAxes.Select(a => a.Dimension));

            Log.Debug( $"[RequestHypercube] Non-uniform axes: {string.Join( ", ", _nonUniformDimensions.Select(d => d.CustomDimension.UniqueName) )}." );

            // Distinct keys get positions in first-seen order. Example: objects with keys "x",
            // "y", "x" produce x=0 and y=1.
            var nonUniformMembers =
                dataObjects.Select( d => GetQueryDimensionMemberListForData( d, _nonUniformDimensions, connection ) ).Distinct();

            _indexByNonUniformMembers.Clear();
            foreach( var nonUniformMember in nonUniformMembers )
            {
                _indexByNonUniformMembers.Add( nonUniformMember, _indexByNonUniformMembers.Count );
            }

            Log.Debug( "[RequestHypercube] Non-uniform members: " + string.Join( ", ", NonUniformMembers ) + "." );

            _indexByUniformMember.Clear();
            foreach( var axis in UniformAxes )
            {
                var membersByIndex = new Dictionary<string, int>( axis.MemberCount );
                foreach( var member in axis.Members )
                {
                    membersByIndex.Add( member, membersByIndex.Count );
                }
                _indexByUniformMember.Add( axis, membersByIndex );
            }
        }

        /// <summary>
        /// Dimensions with an empty unique name are skipped and add nothing to the key. The rest
        /// are resolved in the given order and comma-joined.
        /// </summary>
        private string GetQueryDimensionMemberListForData( IGenericDataObject dataObj, IEnumerable<EssbaseDimension> dimensions, EssbaseDataConnection connection )
        {
            var membersByDimension = new List<string>();

            foreach (var dim in dimensions)
            {
                var dimUniqueName = dim.CustomDimension.UniqueName;
                if (string.IsNullOrEmpty(dimUniqueName)) continue;

                var path = connection.GetPathFromDataObjectConfig(dimUniqueName, dataObj, connection.DimensionMappings);
                string queryForDimension = GetQueryFromPath(path, dim, connection);
                membersByDimension.Add(queryForDimension);
            }

            return string.Join(",", membersByDimension);
        }

        /// <summary>
        /// A blank path yields an empty string. Without duplicate member names, the result is the
        /// dimension unique name, a dot and the member name. Otherwise a parent-child path is
        /// built.
        /// </summary>
        private static string GetQueryFromPath( string path, EssbaseDimension dimension, EssbaseDataConnection connection )
        {
            if( string.IsNullOrWhiteSpace( path ) )
            {
                return string.Empty;
            }

            if( !connection.DoesAllowDuplicateMemberNames )
            {
                return dimension.CustomDimension.UniqueName + "." + EssbaseHelper.GetMemberNameFromPath( path );
            }

            return GetParentChildPath( path );
        }

        /// <summary>
        /// Keeps at most the last two path segments. A three-segment path passes its last two to
        /// GetQueryBasedPath, and a two-segment path passes whole. A one-segment path is returned
        /// unchanged, without that conversion.
        /// </summary>
        private static string GetParentChildPath( string path )
        {
            var lastSeparatorIndex = path.LastIndexOf( EssbaseHelper.PathSeparator );

            // no separator, the full path goes directly under the dimension.
            if( lastSeparatorIndex == -1 )
            {
                return path;
            }

            var previousSeparatorIndex = path.LastIndexOf( EssbaseHelper.PathSeparator, lastSeparatorIndex - 1, lastSeparatorIndex );

            return previousSeparatorIndex != -1
                ? path.Substring( previousSeparatorIndex + 1 ).Into( EssbaseHelper.GetQueryBasedPath )
                : EssbaseHelper.GetQueryBasedPath( path );
        }

        /// <summary>
        /// Uses the same conversion as the non-uniform keys, so strings stored in axis Members
        /// match the lookups in GetIndex.
        /// </summary>
        private static string GetMemberValue( EssbaseDataConnection connection, EssbaseDimension dimension, IGenericDataObject dataObject )
        {
            return GetQueryFromPath( 
                connection.GetPathFromDataObjectConfig( dimension.CustomDimension.UniqueName, dataObject, connection.DimensionMappings ), 
                dimension, 
                connection );
        }
    }
}
