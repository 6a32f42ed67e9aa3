using OpenSEMI.ClientBase;
using Torrozo.Core.Util;
using Virgo_D.UI.Config;
using VirgoUI.Client;

namespace MECF.Framework.UI.Client.ClientBase.ClientInstance
{
    /// <summary>
    /// This program's application: it reads the system config with the menus and opens pages
    /// through the main window.
    /// </summary>
    public class ClientApp : BaseApp
    {
        public MainViewModel ViewModelSwitcher { get; set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Singleton<SystemConfigManager>.Instance.Initialize();
        }

        public override bool SwitchPage(string firstLevelMenuID, string secondLevelMenuID, object queryFilter)
        {
            return ViewModelSwitcher != null && ViewModelSwitcher.SwitchPage(firstLevelMenuID, secondLevelMenuID, queryFilter);
        }
    }
}
