/*
 * Resolves the member that a data object refers to in one dimension. GetHierarchy takes the
 * dimension's tree from the connection metadata, and TryGetMember looks the object's path up in
 * that tree.
 */
using Data;
using OneStream.Models;
using OneStream.SingleDataAdaptorConfiguration;

namespace OneStream.Services
{
    internal sealed class MemberResolvingService : IMemberResolvingService
    {
		public OneStreamMemberCache GetHierarchy(OneStreamDataConnection connection, OneStreamDimension dimension)
        {
			return connection.Metadata.GetTree(dimension);
        }

        public MemberViewModel TryGetMember(OneStreamMemberCache hierarchy, IGenericDataObject dataObject, OneStreamDimension dimension)
        {
			string path = dimension.GetPath(dataObject);
            if (string.IsNullOrWhiteSpace(path))
            {
                // An object with no path for this dimension has no member.
                return null;
            }

            MemberViewModel member = hierarchy.TryFindMember(path);
            if (member == null)
            {
                // A path missing from the tree still yields a member, built from the path's label
                // only.
                member = new MemberViewModel(dimension) { MemberInfo = OneStreamMemberInfo.CreateFromLabel(OneStreamDimension.GetLabel(path)) };
            }

            return member;
        }
    }
}
