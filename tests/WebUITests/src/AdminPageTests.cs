/*
 * Checks AdminPage.CheckAdminAccess: an empty string means access is granted, and any other string
 * means refusal.
 */
using Focus.Config;
using Focus.Entity;
using Focus.Web.UI.Pages;
using Xunit;

namespace Focus.Tests
{
    [Collection("StandIn")]
    public class AdminPageTests
    {
        [Fact]
        public void OnlyAllowedAdministratorsGetIn()
        {
            GeneralConfigInfo config = new GeneralConfigInfo();
            UserGroupInfo admins = new UserGroupInfo { Groupid = 1, AllowAdmin = 1 };
            UserGroupInfo members = new UserGroupInfo { Groupid = 6, AllowAdmin = 0 };
            UserGroupInfo banned = new UserGroupInfo { Groupid = 3, AllowAdmin = 1 };

            Assert.Equal("", AdminPage.CheckAdminAccess(2, 1, admins, false, config, "127.0.0.1"));
            Assert.NotEqual("", AdminPage.CheckAdminAccess(-1, 4, admins, false, config, "127.0.0.1"));
            Assert.NotEqual("", AdminPage.CheckAdminAccess(2, 6, members, false, config, "127.0.0.1"));
            // AllowAdmin = 1 alone is not enough: group 3 is refused even though its flag allows
            // admin.
            Assert.NotEqual("", AdminPage.CheckAdminAccess(2, 3, banned, false, config, "127.0.0.1"));
            // With the bool argument true, a group whose AllowAdmin is 0 still gets an empty
            // result.
            Assert.Equal("", AdminPage.CheckAdminAccess(1, 6, members, true, config, "127.0.0.1"));
        }
    }
}
