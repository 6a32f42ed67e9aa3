/*
 * Checks the state and wafer readers built on the query data service, and the file and monitor
 * lookups of the system config manager. The readers take their values from the shared RT server,
 * so the asserts match what it serves for LP1 and the chambers. The config test reads the local
 * config file.
 */
using System.Collections.Generic;
using System.Linq;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase;
using Torrozo.Core.Util;
using Virgo_D.UI.Config;
using VirgoUI.Client.Models.Sys;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class SysTests
    {
        public SysTests(RtFixture rt)
        {
        }

        [Fact]
        public void StatesKeepTheKeysThatHaveAValue()
        {
            var states = new StatesImp(QueryDataClient.Instance.Service);

            // PM6.Status has no value on the server and is dropped rather than returned empty; the
            // other keys keep the requested order.
            var result = states.GetStates(new List<string> { "LP1.Status", "PM6.Status", "EfemRobot.Arm1Extended" });

            Assert.Equal(new[] { "LP1.Status=Idle", "EfemRobot.Arm1Extended=False" }, result.Select(s => s.Key + "=" + s.DisplayValue));
        }

        [Fact]
        public void WaferListBecomesSlotCodes()
        {
            // A load port gives 25 slots, and each wafer state comes back as the int of a
            // CassetteSlotMappingForUI code.
            var wafers = new WaferStatusImp(QueryDataClient.Instance.Service).GetWaferStatus("LP1");

            Assert.Equal(25, wafers.Count);
            Assert.Equal(new[]
            {
                CassetteSlotMappingForUI.ExistWafer, CassetteSlotMappingForUI.InProcess, CassetteSlotMappingForUI.ProcessEnd,
                CassetteSlotMappingForUI.ProcessAbort, CassetteSlotMappingForUI.Assign, CassetteSlotMappingForUI.ExistWafer,
                CassetteSlotMappingForUI.CheckWarn, CassetteSlotMappingForUI.None,
            }.Select(m => (int)m), wafers.Take(8).Select(w => w.WaferStatus));
            // Slots count from 1: the second entry is slot 2, with ID LP1-02.
            Assert.Equal("LP1-02", wafers[1].WaferID);
            Assert.Equal(2, wafers[1].SlotIndex);
            // A chamber name, unlike a load port, gives an empty list.
            Assert.Empty(new WaferStatusImp(QueryDataClient.Instance.Service).GetWaferStatus("PMA"));
        }

        [Fact]
        public void SystemConfigReadsTheLocalFileBeforeTheDefault()
        {
            var config = Singleton<SystemConfigManager>.Instance;
            config.Initialize();

            // The layout and logo paths come back relative, under Config.
            Assert.Equal(@"Config\UILayoutSite.xml", config.GetUiLayoutXmlFile());
            Assert.Equal(@"Config\TopViewLogo.png", config.GetTopviewLogoFile());
            // The monitor list depends on chamber type: "B" includes BiasRF.ForwardPower and "A"
            // does not. ChamberPressure's fourth field is true.
            var withBias = config.GetMonitorDataList("B");
            Assert.Contains(withBias, e => e.Item1 == "BiasRF.ForwardPower");
            Assert.DoesNotContain(config.GetMonitorDataList("A"), e => e.Item1 == "BiasRF.ForwardPower");
            Assert.True(withBias.Single(e => e.Item1 == "ChamberPressure").Item4);
        }
    }
}
