/*
 * Tests of chamber pages that read settings and history from the RT's database. Each data test
 * deletes the chamber's rows and inserts its own, so reruns do not add up. The pages are then
 * activated and their lists checked. The last test checks that the EPD and OES pages pick the
 * channel of their chamber.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using OpenSEMI.ClientBase;
using VirgoUI.Client.Models.PMs;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class PmTests
    {
        private readonly RtFixture _rt;

        public PmTests(RtFixture rt)
        {
            _rt = rt;
        }

        [Fact]
        public void LeakCheckLoadsItsSettingsAndHistory()
        {
            var db = _rt.Server.State.Database;
            // Removes PMB rows so only the two inserted below exist for that chamber.
            db.Execute("DELETE FROM leak_check_data WHERE module = 'PMB'");
            // 'old' is dated two days back and 'new' one day back.
            db.Execute("INSERT INTO leak_check_data VALUES ('old', 'PMB', @p0, 'ChamberAndGasLine', 120, 0.5, 0.9, 0.2, 'Succeed'), ('new', 'PMB', @p1, 'ChamberAndGasLine2', 60, 0.5, 0.6, 0.1, 'Aborted')",
                DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1));
            BaseApp.Instance = new BaseApp();
            var page = new LeakCheckViewModel { SystemName = "PMB" };
            ((IActivate)page).Activate();

            // The set points come back from the RT as strings.
            Assert.Equal("60", page.LeakCheckPumpDownTimeSetPoint);
            Assert.Equal("120", page.LeakCheckTimeSetPoint);
            Assert.Equal("2.5", page.LeakRateUpperLimitSetPoint);
            Assert.Equal("ChamberAndGasLine2", page.LeakCheckModeSetPoint);

            page.UpdateLeakCheckResult("PMB");
            // Results are listed newest first.
            Assert.Equal(new[] { "new", "old" }, page.LeakCheckResultList.Select(r => r.Id));
            ((IDeactivate)page).Deactivate(true);
        }

        [Fact]
        public void MfcResultsAreShownBySetPointAndRunsByTime()
        {
            var db = _rt.Server.State.Database;
            db.Execute("DELETE FROM mfc_verification_data WHERE module = 'PMB'");
            var earlier = DateTime.Now.AddDays(-3);
            var later = DateTime.Now.AddDays(-1);
            // run1, dated earlier, has a passing row at 100 and a failing one at 200; run2, dated
            // later, passes at 100; run3 belongs to PMA and must not appear.
            db.Execute("INSERT INTO mfc_verification_data VALUES " +
                "('run1', 'PMB', 'MFC2', @p0, 100, 101, 30, 1, true, 0.5), ('run1', 'PMB', 'MFC2', @p0, 200, 190, 30, -5, false, 0.6), " +
                "('run2', 'PMB', 'MFC2', @p1, 100, 99, 30, -1, true, 0.5), ('run3', 'PMA', 'MFC2', @p1, 300, 300, 30, 0, true, 0.5)", earlier, later);
            var page = new MFCVerificationViewModel { SystemName = "PMB" };
            ((IActivate)page).Activate();

            var mfc2 = page.Mfcs[1];
            // MFC2 lists its distinct set points, and the first is selected.
            Assert.Equal(new[] { 100f, 200f }, mfc2.Setpoints);
            Assert.Equal(100f, mfc2.SelectedSetpoint);
            // At set point 100 both PMB runs appear: 99 from run2 and 101 from run1.
            Assert.Equal(new[] { 99f, 101f }, mfc2.Results.Select(r => r.CalculateValue));
            // Selecting 200 narrows the results to run1's single row, whose false pass flag shows
            // as "Failed".
            mfc2.SelectedSetpoint = 200;
            Assert.Equal("Failed", mfc2.Results.Single().Result);
            // The first MFC has no rows, so it has no set points.
            Assert.Empty(page.Mfcs[0].Setpoints);

            // Starting an hour before run1 covers both runs, newest first, and run1, which has a
            // failing row, reports false.
            page.QueryHistory(earlier.AddHours(-1), DateTime.Now);
            Assert.Equal(new[] { "run2", "run1" }, page.History.Select(h => h.Guid));
            Assert.False(page.History[1].Result);
            // Starting an hour after run1 leaves only run2.
            page.QueryHistory(earlier.AddHours(1), DateTime.Now);
            Assert.Equal("run2", page.History.Single().Guid);
            ((IDeactivate)page).Deactivate(true);
        }

        [Fact]
        public void EpdAndOesShowTheChannelOfTheirChamber()
        {
            var epd = new EPDViewModel { SystemName = "PMB" };
            var oes = new OESViewModel { SystemName = "PMA" };
            ((IActivate)epd).Activate();
            ((IActivate)oes).Activate();

            // Each page's channel index follows its chamber: 2 for PMB and 1 for OES on PMA.
            Assert.Equal(2, epd.ChannelIdx);
            Assert.Equal(1, oes.ChannelIdx);
            ((IDeactivate)epd).Deactivate(true);
            ((IDeactivate)oes).Deactivate(true);
        }
    }
}
