using Common.Enums;
using GalveRia.UserGroupAssignmentDialog;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// A user or group of the assignment list is labelled by what the directory lookup gave: an
    /// account found shows its display name, one not yet looked up shows nothing.
    /// </summary>
    public class UserGroupAssignmentTests
    {
        [Fact]
        public void Labels_follow_the_directory_lookup()
        {
            var user = new UserInfo(string.Empty, "jdoe", string.Empty, DataAdaptorStatus.Unvalidated);
            Assert.Equal(string.Empty, user.DisplayLabel);

            user.Name = "Jane Doe";
            user.Status = DataAdaptorStatus.Pass;
            Assert.Equal("jdoe (Jane Doe)", user.DisplayLabel);
        }
    }
}
