/*
 * Tests of the client-side providers against the RT. Load port and EFEM commands are checked
 * through the events the server records. The IO provider reads PLC1's point lists as dictionaries
 * and sets one digital output.
 */
using System.Linq;
using VirgoUI.Client.Models.Common.IO;
using VirgoUI.Client.Models.Platform.EFEM;
using VirgoUI.Client.Models.Platform.LoadPort;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class ProviderTests
    {
        private readonly RtFixture _rt;

        public ProviderTests(RtFixture rt)
        {
            _rt = rt;
        }

        [Fact]
        public void LoadPortCommandsReachTheRt()
        {
            // Each command is recorded as the module name, a dot, the command and empty
            // parentheses.
            LoadPortProvider.Instance.LoadLP("LP1");
            LoadPortProvider.Instance.MapLP("LP2");

            Assert.Contains("LP1.Load()", _rt.Server.State.Events.Select(e => e.Description));
            Assert.Contains("LP2.Map()", _rt.Server.State.Events.Select(e => e.Description));
        }

        [Fact]
        public void EfemCommandsReachTheRt()
        {
            EFEMProvider.Instance.Home("Aligner1");
            EFEMProvider.Instance.Reset("EfemRobot");
            EFEMProvider.Instance.Abort("EFEM");

            var events = _rt.Server.State.Events.Select(e => e.Description).ToList();
            Assert.Contains("Aligner1.Home()", events);
            Assert.Contains("EfemRobot.Reset()", events);
            Assert.Contains("EFEM.Abort()", events);
        }

        [Fact]
        public void IoPageListsItsOwnPointsAndSetsAnOutput()
        {
            var di = IO1Provider.Instance.GetIOData<bool>("PLC1.DIList");
            var ai = IO1Provider.Instance.GetIOData<short>("PLC1.AIList");

            // The keys are sorted because a dictionary's key order is not defined.
            Assert.Equal(new[] { "DI_EfemDoorClosed", "DI_FfuAlarm" }, di.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "AI_EfemPressure" }, ai.Keys);
            Assert.Equal(5, ai["AI_EfemPressure"]);

            // The output is read first and set to the opposite value, so the test holds whatever
            // state earlier tests left; the reread shows the RT applied it.
            var before = IO1Provider.Instance.GetIOData<bool>("PLC1.DOList")["DO_FfuOn"];
            IO1Provider.Instance.SetDO("DO_FfuOn", !before);
            Assert.Equal(!before, IO1Provider.Instance.GetIOData<bool>("PLC1.DOList")["DO_FfuOn"]);
        }
    }
}
