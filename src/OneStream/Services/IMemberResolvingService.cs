/*
 * Loads a dimension's member hierarchy over a connection, then looks up the member for a data
 * object in that hierarchy.
 */
using Data;
using OneStream.Models;
using OneStream.SingleDataAdaptorConfiguration;

namespace OneStream.Services
{
    public interface IMemberResolvingService
    {
        OneStreamMemberCache GetHierarchy(OneStreamDataConnection connection, OneStreamDimension dimension);

        MemberViewModel TryGetMember(OneStreamMemberCache hierarchy, IGenericDataObject dataObject,
            OneStreamDimension dimension);
    }
}
