/*
 * Builds the adapter parameter string for a data request. It starts with the cube name, followed
 * by one REST_ argument per dimension. Each argument lists that dimension's axis members, or None
 * when the hypercube has no axis for it.
 */
using System.Linq;
using System.Text;
using Common.Extensions;
using OneStream.Models;

namespace OneStream.Services
{
    internal sealed class QueryBuilder
    {
        public string CreateQuery(RequestHypercube requestHypercube, OneStreamDataConnection connection)
        {
            const char Id = '[';
            const char Separator = '|';
            const char NoId = ']';

            var sb = new StringBuilder("REST_CubeName=")
                .Append(connection.Cube)
                .AppendLine(", ");

            foreach (OneStreamDimension dimension in OneStreamDimension.All)
            {
                var axis = requestHypercube.Axes.FirstOrDefault(a => a.Dimension == dimension);

                sb.Append("REST_").Append(dimension.BufferArgumentName).Append("=");
                if (axis != null)
                {
                    // Members A and B become [A]|[B]: the join separator closes one bracket and
                    // opens the next.
                    sb.Append(Id)
                      .AppendJoin($"{NoId}{Separator}{Id}", axis.Members)
                      .Append(NoId);
                }
                else
                {
                    sb.Append("None");
                }

                sb.AppendLine(",");
            }

            // Drops the comma and line break left by the final AppendLine.
            sb.Length -= System.Environment.NewLine.Length + 1;

            return sb.ToString();
        }
    }
}
