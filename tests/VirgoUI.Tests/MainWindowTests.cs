/*
 * Tests of the client shell against the RT. They cover role menus and permissions, events that
 * operations raise, mapping subscribed values into fields, and the logoff dialog. In the event
 * test, the handler is attached and EventClient started only after an alarm has been sent, and
 * later events are checked against that earlier one. BaseApp.Instance is replaced by the logoff
 * test, so that test does not depend on the menu test.
 */
using System.Collections.Generic;
using System.Linq;
using MECF.Framework.Common.OperationCenter;
using MECF.Framework.UI.Core.Accounts;
using OpenSEMI.ClientBase;
using Torrozo.Core.RT.Event;
using Torrozo.Core.WCF;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class MainWindowTests
    {
        public MainWindowTests(RtFixture rt)
        {
        }

        [Fact]
        public void ARoleSeesItsMenusWithItsPermissions()
        {
            var app = new BaseApp();
            app.Initialize(true);
            var roles = RoleAccountProvider.Instance.GetRoles();
            // The second role, Operator, is set to log out automatically.
            Assert.Equal(new[] { "Manager", "Operator" }, roles.Select(r => r.RoleName));
            Assert.True(roles[1].IsAutoLogout);

            // Menus are filtered by role id "1" from the loader's full list, and permissions
            // follow the same role.
            app.MenuManager.LoadMenu(RoleAccountProvider.Instance.GetMenusByRole("1", app.MenuLoader.MenuList));

            // Role "1" gets no RF calibration page, and under DataLog it loses ProcessList but
            // keeps ProcessHistory read-only.
            Assert.DoesNotContain(app.MenuManager.MenuItems.SelectMany(m => m.MenuItems), m => m.MenuID.StartsWith("RFCalibration"));
            var top = app.MenuManager.MenuItems.Single(m => m.MenuID == "DataLog");
            var page = top.MenuItems[0];
            Assert.DoesNotContain(top.MenuItems, m => m.MenuID == "ProcessList");
            // The page's ViewModel is stored as a full type name string.
            Assert.Equal("VirgoUI.Client.Models.History.ProcessHistory.ProcessHistoryViewModel", page.ViewModel);
            // Each child item links back to the top item that holds it.
            Assert.Same(top, page.Parent);
            Assert.Equal((int)MenuPermissionEnum.MP_READ, app.GetPermission("ProcessHistory"));
            // A page the role does not get reports MP_NONE rather than failing.
            Assert.Equal((int)MenuPermissionEnum.MP_NONE, app.GetPermission("RFCalibrationPMA"));

            app.MenuManager.LoadMenu(RoleAccountProvider.Instance.GetMenusByRole("0", app.MenuLoader.MenuList));
            // Role "0" sees all six top menus in this order, and it may write to PMB's RF
            // calibration.
            Assert.Equal(new[] { "Operate", "Platform", "DataLog", "PMA", "PMB", "Utility" }, app.MenuManager.MenuItems.Select(m => m.MenuID));
            // Every item under PMB carries "PMB" as its system.
            Assert.All(app.MenuManager.MenuItems.Single(m => m.MenuID == "PMB").MenuItems, m => Assert.Equal("PMB", m.System));
            Assert.Equal((int)MenuPermissionEnum.MP_READ_WRITE, app.GetPermission("RFCalibrationPMB"));
        }

        [Fact]
        public void OperationsComeBackAsEvents()
        {
            var events = new List<EventItem>();
            // This alarm is sent before the handler is attached and the client started, and the
            // final assert expects it never to arrive.
            InvokeClient.Instance.Service.DoOperation("System.Stats.Alarm", "PMB.ProcessedWaferCount");
            // The list is locked on every access because the handler can run off the test thread.
            EventClient.Instance.OnEvent += e => { lock (events) events.Add(e); };
            EventClient.Instance.Start();

            InvokeClient.Instance.Service.DoOperation("System.Reset");
            InvokeClient.Instance.Service.DoOperation("System.Stats.Alarm", "PMA.ProcessedWaferCount");

            // Only the alarm, sent last, is awaited; the asserts below expect the Reset event to
            // have arrived by then as well.
            RtFixture.WaitFor(() => { lock (events) return events.Any(e => e.Description.StartsWith("System.Stats.Alarm")); }, "the events");
            lock (events)
            {
                Assert.Contains(events, e => e.Description == "System.Reset()" && e.Type == EventType.Log && e.Level == EventLevel.Info);
                // Reset comes back as an Info log entry, while the stats alarm comes back at
                // Critical level.
                Assert.Contains(events, e => e.Description == "System.Stats.Alarm(PMA.ProcessedWaferCount)" && e.Level == EventLevel.Critical);
                Assert.DoesNotContain(events, e => e.Description == "System.Stats.Alarm(PMB.ProcessedWaferCount)");
            }
        }

        /// <summary>
        /// Its field is tagged with the bare key "Pressure", and it starts as NaN so an unwritten
        /// field is not mistaken for a read value.
        /// </summary>
        private class Chamber
        {
            [Torrozo.Core.Util.Subscription("Pressure")]
            public double Pressure = double.NaN;
        }

        private class ChamberWindow : VirgoUI.Client.TimeredMainViewModel
        {
            public ChamberWindow()
            {
                // The window subscribes under the full key, chamber name included.
                Subscribe("PMA.Pressure");
            }
        }

        [Fact]
        public void AModuleFieldIsReadUnderTheModuleName()
        {
            var chamber = new Chamber();
            // With module "PMA", the field's "Pressure" tag is read from the "PMA.Pressure" entry,
            // so 12.5 lands in the field.
            new ChamberWindow().UpdateSubscribe(new Dictionary<string, object> { { "PMA.Pressure", 12.5 } }, chamber, "PMA");
            Assert.Equal(12.5, chamber.Pressure);
        }

        [Fact]
        public void CancellingTheLogoutDialogKeepsTheUserLoggedIn()
        {
            // The dialog starts with the current user mode as its result.
            BaseApp.Instance = new BaseApp { UserMode = UserMode.Normal };
            var dialog = new LogoffViewModel();
            Assert.Equal(UserMode.Normal, dialog.DialogResult);

            // Cancel marks the dialog cancelled and leaves the result at Normal, so the user is
            // not logged out.
            dialog.Cancel();
            Assert.True(dialog.IsCancel);
            Assert.Equal(UserMode.Normal, dialog.DialogResult);
        }
    }
}
