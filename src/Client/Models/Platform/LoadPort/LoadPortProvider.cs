/*
 * Turns load port actions into operation requests. Each public method joins the given module ID
 * and an operation name with a dot, then passes that single string to DoOperation on the
 * InvokeClient singleton's Service. No method checks the ID, waits for a result or returns
 * anything, so callers get no success or failure feedback here. Apart from its own lazily built
 * instance the class holds no state, so nothing here enforces an order between clamp, dock and
 * door actions.
 */
using Torrozo.Core.Util;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase.ServiceProvider;
using VirgoCommon;

namespace VirgoUI.Client.Models.Platform.LoadPort
{
    public class LoadPortProvider : IProvider
    {
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static LoadPortProvider _Instance;
        /// <summary>
        /// Built on first read and the same object is returned afterwards. The implicit constructor
        /// is public, so other instances can still be created.
        /// </summary>
        public static LoadPortProvider Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new LoadPortProvider();
                return _Instance;
            }
        }

        public void Create()
        {

        }
        /// <summary>
        /// Sends exactly the same string as Map: the module ID, a dot, then EfemOperation.Map as
        /// string.Format renders it.
        /// </summary>
        public void MapLP(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, EfemOperation.Map));
        }
        public void SetThick(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.SetThick", moduleID));
        }
        public void SetThin(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.SetThin", moduleID));
        }
        public void LoadLP(string moduleID)
        {
            // For example, moduleID "LP1" yields "LP1.Load". A null ID yields ".Load", because
            // string.Format writes null arguments as empty text.
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "Load"));
        }

        public void UnloadLP(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "Unload"));
        }

        public void ReadCarrierID(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "ReadCarrierId"));
        }

        public void Clamp(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "Clamp"));
        }

        public void Unclamp(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "Unclamp"));
        }

        public void Dock(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "Dock"));

        }

        public void Undock(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "Undock"));
        }

        public void OpenDoor(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "OpenDoor"));
        }
        public void CloseDoor(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, "CloseDoor"));
        }
        public void Map(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, EfemOperation.Map));
        }
        public void Home(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", moduleID, EfemOperation.Home));
        }
        public void Reset(string moduleID)
        {
            // Reset and Abort put the operation name in the format string itself, but the
            // resulting text has the same "module.operation" shape.
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.Reset", moduleID));
        }
        public void Abort(string moduleID)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.Abort", moduleID));
        }
    }
}
