/*
 * Four tests run against the shared RT fixture of the "RT" collection. The first builds a lazy
 * tree and checks that expanding a node runs its child factory only once. The second checks the
 * statistics page's rows after activation. The third lists events in a time window around an
 * operation just sent. The fourth checks that the data selection dialog offers bias RF items only
 * under PMA, using the system configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.OperationCenter;
using Torrozo.Core.Util;
using Virgo_D.UI.Config;
using VirgoUI.Client.Models.DataLog.Event;
using VirgoUI.Client.Models.DataLog.WaferHistory;
using VirgoUI.Client.Models.History.ProcessHistory;
using VirgoUI.Client.Models.History.Statistics;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class DataLogTests
    {
        public DataLogTests(RtFixture rt)
        {
        }

        [Fact]
        public void ATreeNodeLoadsItsChildrenOnceWhenFirstExpanded()
        {
            // Counts how often the lot's child factory runs; expanding twice must still leave it
            // at one.
            var loads = 0;
            var lot = new LazyTreeItem<WaferHistoryItem>(new WaferHistoryItem { ID = "lot", Type = WaferHistoryItemType.Lot }, item =>
            {
                loads++;
                return new List<LazyTreeItem<WaferHistoryItem>>
                {
                    new LazyTreeItem<WaferHistoryItem>(new WaferHistoryItem { ID = item.ID + ".1" }, _ => new List<LazyTreeItem<WaferHistoryItem>>()),
                };
            });
            // Before any expansion the node reports a dummy child instead of loaded items.
            Assert.True(lot.HasDummyChild);

            // Expand, collapse, expand: the second expansion must reuse the children loaded by the
            // first.
            lot.IsExpanded = true;
            lot.IsExpanded = false;
            lot.IsExpanded = true;

            Assert.Equal(1, loads);
            Assert.Equal("lot.1", lot.SubItems.Single().Data.ID);
            // The loaded child starts unexpanded too, so it shows its own dummy child.
            Assert.True(lot.SubItems.Single().HasDummyChild);
        }

        [Fact]
        public void StatisticsRowsAreShown()
        {
            var page = new StatisticsViewModel();
            ((IActivate)page).Activate();

            // Row 1 is PMA.Rf; its PM interval arrives as the text "2000" and its last PM time as
            // an empty string.
            Assert.Equal(new[] { "PMA.Pump", "PMA.Rf", "PMB.Pump", "PMB.Rf" }, page.StatsData.Select(s => s.Name));
            Assert.Equal("2000", page.StatsData[1].PMInterval);
            Assert.Equal("", page.StatsData[1].LastPMTime);
        }

        [Fact]
        public void EventsBetweenTwoTimesAreListed()
        {
            // The window starts a second early and ends a second late, so the abort sent next
            // falls inside it.
            var begin = DateTime.Now.AddSeconds(-1);
            InvokeClient.Instance.Service.DoOperation("PMA.Abort");
            var page = new EventViewModel();

            page.Query(begin, DateTime.Now.AddSeconds(1));
            // An operation is logged with its name followed by its arguments in parentheses, here
            // none.
            Assert.Contains(page.dataGrid1, e => e.Description == "PMA.Abort()");

            // The earlier window may hold aborts from other runs, so only events at or after begin
            // count as leaks from this one.
            page.Query(begin.AddDays(-2), begin.AddDays(-1));
            Assert.DoesNotContain(page.dataGrid1, e => e.Description == "PMA.Abort()" && e.OccuringTime >= begin);
        }

        [Fact]
        public void SelectDataListsBiasRfItemsOnlyForAChamberWithBiasRf()
        {
            // The configuration is loaded first because the dialog reads it to decide which
            // chamber has bias RF.
            Singleton<SystemConfigManager>.Instance.Initialize();
            var dialog = new SelectDataViewModel();
            ((IActivate)dialog).Activate();

            Assert.Contains(dialog.Parameters.Single(p => p.Name == "PMA").ChildNodes, n => n.Name == "PMA.BiasRF.ForwardPower");
            Assert.DoesNotContain(dialog.Parameters.Single(p => p.Name == "PMB").ChildNodes, n => n.Name.StartsWith("PMB.BiasRF"));
        }
    }
}
