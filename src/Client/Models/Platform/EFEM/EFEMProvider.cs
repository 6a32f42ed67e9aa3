/*
 * Forwards Home, Reset and Abort requests for a named module to the service through one shared
 * provider instance, naming each operation as the module ID, a dot and the action.
 */
using Torrozo.Core.Util;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase.ServiceProvider;

namespace VirgoUI.Client.Models.Platform.EFEM
{
    public class EFEMProvider:IProvider
    {
        private static EFEMProvider _Instance;
        public static EFEMProvider Instance
        {
            get
            {
                // Created on the first Instance read and reused by every later read.
                if (_Instance == null) _Instance = new EFEMProvider();
                return _Instance;
            }
        }

        public void Create()
        {
        }
        public void Home(string moduleID)
        {
            // For moduleID "EFEM" this sends "EFEM.Home".
            Singleton<InvokeClient>.Instance.Service.DoOperation(moduleID + ".Home");
        }
        public void Reset(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(moduleID + ".Reset");
        }
        public void Abort(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(moduleID + ".Abort");
        }
    }
}
