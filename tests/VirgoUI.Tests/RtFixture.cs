using System;
using System.IO;
using MECF.Framework.UI.Core.Accounts;
using OpenSEMI.ClientBase;
using RtStandIn;
using Xunit;

namespace VirgoUI.Tests
{
    /// <summary>
    /// The RT stand-in, hosted on loopback for the whole test run, with a fresh recipe folder.
    /// </summary>
    public class RtFixture : IDisposable
    {
        public RtServer Server { get; private set; }

        public RtFixture()
        {
            var recipes = Path.Combine(Path.GetTempPath(), "VirgoUI.Tests.Recipes." + Guid.NewGuid().ToString("N"));
            Server = RtServer.Start(AppDomain.CurrentDomain.BaseDirectory, recipes);
        }

        /// <summary>
        /// Makes the client application with the menus of that role, as a login does.
        /// </summary>
        public static void LogIn(string roleId)
        {
            BaseApp.Instance = new BaseApp();
            BaseApp.Instance.Initialize(true);
            BaseApp.Instance.MenuManager.LoadMenu(RoleAccountProvider.Instance.GetMenusByRole(roleId, BaseApp.Instance.MenuLoader.MenuList));
        }

        /// <summary>
        /// Waits for what the RT or a page's poll brings, long enough for a loaded machine.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            for (var i = 0; i < 300 && !condition(); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(condition(), what + " did not come within 30 s");
        }

        public void Dispose()
        {
            Server.Close();
            if (Directory.Exists(Server.State.RecipeFolder))
                Directory.Delete(Server.State.RecipeFolder, true);
        }
    }

    [CollectionDefinition("RT")]
    public class RtCollection : ICollectionFixture<RtFixture>
    {
    }
}
