/*
 * Tests the RF calibration page for chamber PMA on the shared server: the table for the chosen
 * generator, starting a calibration row, and reloading a table written into config. It also checks
 * the chart data items, which differ by chamber type. OpenPage activates the page and waits for
 * its poll, so the tests start with RF data present. Each test deactivates the page at its end.
 */
using System;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using MECF.Framework.Common.OperationCenter;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.Util;
using VirgoUI.Client.Models.PMs;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class RfCalibrationTests
    {
        private readonly RtFixture _rt;

        public RfCalibrationTests(RtFixture rt)
        {
            _rt = rt;
        }

        /// <summary>
        /// Waits at most 50 × 100 ms for Rf1 to be filled, and returns the page even if the wait
        /// runs out, leaving the asserts to fail.
        /// </summary>
        private static RFCalibrationViewModel OpenPage()
        {
            var page = new RFCalibrationViewModel { SystemName = "PMA", CustomParameter = new CustomCalibration("PMA") };
            ((IActivate)page).Activate();
            for (var i = 0; i < 50 && page.Rf1 == null; i++)
                Thread.Sleep(100);
            return page;
        }

        [Fact]
        public void CalibrationLoadsItsTableAndDrivesTheGenerator()
        {
            var page = OpenPage();

            Assert.Equal(new[] { "Source RF", "Bias RF" }, page.CalibrationItems.Select(i => i.DisplayName));
            // Selecting an item loads its serial numbers, its max power and a default table of 20
            // rows whose set points step by 100, up to 2000.
            page.CurrentSelection = page.CalibrationItems[0];

            Assert.Equal("RF-A-1001", page.GeneratorSerialNumber);
            Assert.Equal("SN-A-2001", page.SensorSerialNumber);
            Assert.Equal(3000, page.RFPhysicalMaxPower);
            Assert.Equal(20, page.TableData.Count);
            Assert.Equal(2000, page.TableData.Last().SetPoint);

            // Row index 2 has set point 300. Start turns RF on at that power, read back from the
            // server's device data, while the row's meter reading is still 0.
            page.TableData[2].IsSelected = true;
            page.Start();

            var rf = (AITRfData)_rt.Server.State.Data["PMA.Rf.DeviceData"];
            Assert.True(rf.IsRfOn);
            Assert.Equal(300, rf.ForwardPower);
            Assert.Equal(2, page.TableDataSelectedIndex);
            Assert.Equal(0, page.TableData[2].ForwardPowerMeter);
            ((IDeactivate)page).Deactivate(true);
        }

        [Fact]
        public void APageChartsTheDataItemsOfItsChamber()
        {
            // GetDataElements reads its monitor list from SystemConfigManager, so that singleton
            // is initialised first.
            Singleton<Virgo_D.UI.Config.SystemConfigManager>.Instance.Initialize();
            var page = new RFCalibrationViewModel { SystemName = "PMB" };

            // The second argument is the chamber type: "A" has no bias RF item and "B" has one.
            // The first argument picks the display language. Keys carry the chamber prefix; values
            // hold the display name, the bare name and a flag.
            var withoutBias = page.GetDataElements("zh-CN", "A", "PMB");
            var withBias = page.GetDataElements("en-US", "B", "PMB");

            Assert.Equal(Tuple.Create("腔体压力", "ChamberPressure", true), withoutBias["PMB.ChamberPressure"]);
            Assert.False(withoutBias.ContainsKey("PMB.BiasRF.ForwardPower"));
            Assert.Equal("Bias RF Forward Power", withBias["PMB.BiasRF.ForwardPower"].Item1);
        }

        [Fact]
        public void ASavedTableIsReloadedAndABadOneGivesTheDefaultRows()
        {
            var page = OpenPage();
            page.CurrentSelection = page.CalibrationItems[1];
            // The first three default rows, with a meter reading of 190 against set point 200, are
            // written straight into config. After Reload that row's Difference is -5.
            var saved = page.TableData.Take(3).ToList();
            saved[1].ForwardPowerMeter = 190;
            var invoke = Singleton<InvokeClient>.Instance.Service;

            invoke.DoOperation("System.SetConfig", "PMA.BiasRf.CalibrationTableDetail", CustomXmlSerializer.Serialize(saved));
            page.Reload();
            Assert.Equal(new[] { 100f, 200f, 300f }, page.TableData.Select(r => r.SetPoint));
            Assert.Equal(-5, page.TableData[1].Difference);

            // Malformed XML in config doesn't throw; Reload falls back to the 20 default rows.
            invoke.DoOperation("System.SetConfig", "PMA.BiasRf.CalibrationTableDetail", "<not a table");
            page.Reload();
            Assert.Equal(20, page.TableData.Count);
            ((IDeactivate)page).Deactivate(true);
        }
    }
}
