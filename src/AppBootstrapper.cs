using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using MECF.Framework.UI.Client.ClientBase.ClientInstance;
using OpenSEMI.ClientBase;
using Torrozo.Core.RT.Log;
using VirgoUI.Client;

namespace VirgoUI
{
    /// <summary>
    /// The start: makes the client application, loads its config and menus, and shows the main
    /// window.
    /// </summary>
    public class AppBootstrapper : BootstrapperBase
    {
        public AppBootstrapper()
        {
            Initialize();
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            BaseApp.Instance = new ClientApp();
            BaseApp.Instance.Initialize(true);
            DisplayRootViewFor<MainViewModel>();
        }

        protected override void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LOG.Error(e.Exception.Message, e.Exception);
            e.Handled = true;
        }
    }
}
