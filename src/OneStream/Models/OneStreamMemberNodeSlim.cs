/*
 * A member node for the shared tree model that records the connection and OneStream dimension it
 * belongs to.
 */
using DataAdaptors.Common.Models;

namespace OneStream.Models
{
    public sealed class OneStreamMemberNodeSlim : MemberNodeSlim
    {
        public OneStreamMemberNodeSlim(OneStreamDataConnection connection, OneStreamDimension dimension)
        {
            Connection = connection;
            Dimension = dimension;
        }

        public OneStreamDataConnection Connection { get; }

        public OneStreamDimension Dimension { get; }
    }
}
