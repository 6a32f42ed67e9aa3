/*
 * Tests of IO pages against the RT. Each page is activated, reads its points, and after a write
 * calls GetIOs to reread them, so the assertions see what the RT holds. The chamber IO test shows
 * that writes take effect only for role "0", which has write permission.
 */
using System.Linq;
using Caliburn.Micro;
using VirgoUI.Client.Models.Common.IO;
using VirgoUI.Client.Models.PMs;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class PlatformTests
    {
        private readonly RtFixture _rt;

        public PlatformTests(RtFixture rt)
        {
            _rt = rt;
        }

        [Fact]
        public void AnIoPageShowsItsRowsAndAnOutputComesBack()
        {
            // Role "0" may write outputs.
            RtFixture.LogIn("0");
            var page = new IO2ViewModel();
            ((IActivate)page).Activate();

            Assert.Equal(new[] { "DI_EMO", "DI_DoorClosed" }, page.DIs.Select(d => d.Name));
            // The IO2 page holds analog inputs as shorts.
            Assert.Equal(new short[] { 760 }, page.AIs.Select(a => a.Value));
            var lamp = page.DOs.Single(d => d.Name == "DO_LampGreen");
            var before = lamp.Value;

            // SetDO asks the RT to flip the output, and GetIOs rereads it into the same row
            // object.
            page.SetDO(lamp);
            page.GetIOs();

            Assert.Equal(!before, lamp.Value);
            ((IDeactivate)page).Deactivate(true);
        }

        [Fact]
        public void AChamberIoPageWritesItsOutputsOnlyWithWritePermission()
        {
            // Role "1" can only read, so the AO and DO writes below change nothing in the RT.
            RtFixture.LogIn("1");
            var readOnly = new PmIoViewModel { SystemName = "PMA" };
            ((IActivate)readOnly).Activate();
            Assert.Equal(new[] { "DI_PMA_LidClosed", "DI_PMA_WaterFlowOK" }, readOnly.DIs.Select(d => d.Name));
            var valve = readOnly.AOs.Single();
            valve.NewValue = 45;
            readOnly.SetAO(valve);
            var vent = readOnly.DOs.Single(d => d.Name == "DO_PMA_VentValve");
            readOnly.SetDO(vent);
            readOnly.GetIOs();
            // After rereading, the valve is still at 0 and the vent still closed.
            Assert.Equal(0f, valve.Value);
            Assert.False(vent.Value);

            RtFixture.LogIn("0");
            var page = new PmIoViewModel { SystemName = "PMA" };
            ((IActivate)page).Activate();
            valve = page.AOs.Single();
            valve.NewValue = 45;
            page.SetAO(valve);
            vent = page.DOs.Single(d => d.Name == "DO_PMA_VentValve");
            page.SetDO(vent);
            page.GetIOs();
            // With write permission, the reread shows the new AO value and the vent open.
            Assert.Equal(45f, valve.Value);
            Assert.True(vent.Value);
            // The chamber page holds the same 760 pressure as a float.
            Assert.Equal(760f, page.AIs.Single().Value);
            ((IDeactivate)readOnly).Deactivate(true);
            ((IDeactivate)page).Deactivate(true);
        }
    }
}
