/*
 * Builds a multidimensional query string for one part of a split request. The non-uniform member
 * tuples from the splitter go on the first axis, and each uniform axis takes the next axis in
 * order. The connection's cube name goes in FROM, and single-member axes form a WHERE tuple.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Essbase.Services;

namespace Essbase
{
    internal sealed class QueryBuilder
    {
        private static readonly IList<string> FriendlyAxisNames = new[] {"COLUMNS", "ROWS", "PAGES", "CHAPTERS", "SECTIONS"};

        public string CreateQuery( RequestHypercube requestHypercube, EssbaseDataConnection connection, RequestHypercubeSplitter splitter, int partIndex )
        {
            var queryBuilder = new StringBuilder();

            queryBuilder.Append( "SELECT { (" );
            // Each non-uniform entry becomes one parenthesised tuple, giving "{ (a), (b) }" for
            // two entries.
            queryBuilder.Append( string.Join( "), (", splitter.GetNonUniformMembers( requestHypercube, partIndex ).Select( EssbaseHelper.GetResolvedValue ) ) );
            queryBuilder.Append( ") } ON " ).Append( GetAxisName( 0 ) );

            int axisIndex = 1;
            foreach( var axis in requestHypercube.UniformAxes )
            {
                queryBuilder.AppendLine( "," );
                queryBuilder.Append( "{" );

                // axisIndex starts at 1, so it equals Count only on the last uniform axis. Only
                // that axis is narrowed by the splitter for partIndex; earlier axes list all their
                // members.
                var axisMembers = axisIndex != requestHypercube.UniformAxes.Count
                    ? axis.Members
                    : splitter.GetUniformMembers( axis, partIndex );

                queryBuilder.Append( string.Join( ", ", axisMembers.Select( EssbaseHelper.GetResolvedValue ) ) );

                queryBuilder
                    .Append( "} ON " )
                    .Append( GetAxisName( axisIndex ) );

                ++axisIndex;
            }

            queryBuilder.AppendLine();
            queryBuilder.Append( "FROM " ).Append( connection.CubeName );

            // WHERE is omitted entirely when no axis has a single member. Single() relies on each
            // such axis holding exactly one member.
            if( requestHypercube.SingleMemberAxes.Any() )
            {
                queryBuilder.AppendLine();
                queryBuilder.Append( "WHERE (" );

                queryBuilder.Append( string.Join( ", ", requestHypercube.SingleMemberAxes.Select(
                    a => EssbaseHelper.GetResolvedValue( a.Members.Single() ) ) ) );

                queryBuilder.Append( ")" );
            }

            return queryBuilder.ToString();

        }

        private string GetAxisName( int index )
        {
            // Indexes 0 to 4 use the named axes; from 5 on the form is "AXIS(5)".
            return index < FriendlyAxisNames.Count ? FriendlyAxisNames[index] : $"AXIS({index})";
        }
    }
}
