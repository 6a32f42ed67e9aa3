/*
 * Covers the account, role, end point and system config pages against the shared RT server. Pages
 * are activated through Caliburn.Micro's IActivate, as a shell would do. The tests read what the
 * server returned and check writes in the server's Config map. Tests that change config put the
 * earlier value back before they end, since every test in the collection shares one server.
 */
using System.Linq;
using Caliburn.Micro;
using OpenSEMI.ClientBase;
using VirgoUI.Client.Models.Utility.AccountPage;
using VirgoUI.Client.Models.Utility.EndPoint;
using VirgoUI.Client.Models.Utility.RolePage;
using VirgoUI.Client.Models.Utility.SystemConfig;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class UtilityTests
    {
        /// <summary>
        /// Kept to read, and then restore, the server's config after page writes.
        /// </summary>
        private readonly RtFixture _rt;

        public UtilityTests(RtFixture rt)
        {
            _rt = rt;
        }

        [Fact]
        public void AccountsAreListedWithTheRolesTheyHold()
        {
            var page = new AccountViewModel();
            ((IActivate)page).Activate();

            // The server holds two accounts. After activation the first is shown and holds every
            // role.
            Assert.Equal(new[] { "admin", "operator" }, page.AccountList.Select(a => a.AccountId));
            Assert.Equal("Tool", page.TbFirstName);
            Assert.True(page.RolesStatusList.All(r => r.IsSelected));

            // Changing the selected account refills its detail fields and role flags; "operator"
            // holds only the second role.
            page.SelectedAccountList = page.AccountList[1];
            Assert.Equal("operator@localhost", page.TbEmail);
            Assert.Equal(new[] { false, true }, page.RolesStatusList.Select(r => r.IsSelected));
        }

        [Fact]
        public void ARoleShowsItsLogoutAndMenuPermissions()
        {
            // Role "0" is logged in so the client application and its menus exist before the page
            // is activated.
            RtFixture.LogIn("0");
            var page = new RoleViewModel();
            ((IActivate)page).Activate();
            Assert.Equal("Manager", page.textBox1);

            // Selecting a role refills the text and check boxes and the per-menu permission list.
            // Menus the role isn't granted read MP_NONE.
            page.SelectRole(page.RolesTree[1]);

            Assert.Equal("Operator", page.textBox1);
            Assert.True(page.checkBox1);
            Assert.Equal("30", page.textBox2);
            Assert.Equal(MenuPermissionEnum.MP_READ, page.RolesList.Single(p => p.StringPermission == "ProcessHistory").EnumPermission);
            Assert.Equal(MenuPermissionEnum.MP_NONE, page.RolesList.Single(p => p.StringPermission == "SystemConfig").EnumPermission);
        }

        [Fact]
        public void EndPointSettingsAreSavedOnlyWithWritePermission()
        {
            const string key = "System.EndPoint.EndPointDefaultValue";
            // The original string is kept so it can be restored at the end, since other tests read
            // this key.
            var stored = (string)_rt.Server.State.Config[key];
            // Under role "1" the save must leave the config unchanged, as the next assert checks.
            RtFixture.LogIn("1");
            var readOnly = new EndPointViewModel { SystemName = "PMA" };
            ((IActivate)readOnly).Activate();
            Assert.Equal(15, readOnly.AlgorithmTypes.Count);
            Assert.Equal("Above_ABS_Value", readOnly.ConfigItem.AlgorithmType);
            readOnly.ConfigItem.Threshold = "2.5";
            readOnly.SaveCommand.Execute(null);
            Assert.Equal(stored, _rt.Server.State.Config[key]);

            // Under role "0", Save rewrites the stored string with only its Threshold field
            // changed, from 1.5 to 2.5.
            RtFixture.LogIn("0");
            var page = new EndPointViewModel { SystemName = "PMA" };
            ((IActivate)page).Activate();
            page.ConfigItem.Threshold = "2.5";
            page.SaveCommand.Execute(null);
            Assert.Equal(stored.Replace("Threshold=1.5", "Threshold=2.5"), _rt.Server.State.Config[key]);

            ((IDeactivate)page).Deactivate(false);
            // Deactivating without closing and then activating again reloads from the server, so
            // the unsaved 9 gives way to the saved 2.5.
            page.ConfigItem.Threshold = "9";
            ((IActivate)page).Activate();
            Assert.Equal("2.5", page.ConfigItem.Threshold);
            ((IDeactivate)readOnly).Deactivate(true);
            ((IDeactivate)page).Deactivate(true);
            // Puts the original value back directly on the server state.
            _rt.Server.State.Config[key] = stored;
        }

        [Fact]
        public void AConfigItemIsChangedAsItsType()
        {
            var page = new SystemConfigViewModel { Permission = (int)MenuPermissionEnum.MP_READ_WRITE };
            ((IActivate)page).Activate();

            // Config nodes nest by chamber, then device. SelectNode fills CurrentNode.Items, each
            // carrying its full dotted path.
            var rf = page.ConfigNodes.Single(n => n.Name == "PMB").SubNodes.Single(n => n.Name == "Rf");
            page.SelectNode(rf);
            var maxPower = page.CurrentNode.Items.Single(i => i.Name == "CurrentRFMaxPower");
            Assert.Equal(DataType.Double, maxPower.Type);
            Assert.Equal("PMB.Rf.CurrentRFMaxPower", maxPower.Path);

            var old = _rt.Server.State.Config["PMB.Rf.CurrentRFMaxPower"];
            maxPower.Value = "1800.5";
            // SetValue sends the text as the item's type, so the server holds the double 1800.5
            // rather than the string.
            page.SetValue(maxPower);
            Assert.Equal(1800.5, _rt.Server.State.Config["PMB.Rf.CurrentRFMaxPower"]);
            // The old value is restored for later tests, under a lock on the server's state
            // object.
            lock (_rt.Server.State)
                _rt.Server.State.Config["PMB.Rf.CurrentRFMaxPower"] = old;
        }
    }
}
