using System.Collections.Generic;
using System.Windows.Controls;
using Caliburn.Micro;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.OperationCenter;
using VirgoUI.Client.Models.Sys;
using OpenSEMI.Ctrlib.Controls;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// A module as the UI shows it: its wafers, top slot first.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(string moduleId)
        {
            ModuleID = moduleId;
            WaferManager = new WaferManager();
        }

        public string ModuleID { get; private set; }
        public WaferManager WaferManager { get; private set; }
        public bool IsJobDone { get; set; }
    }

    public class WaferManager : PropertyChangedBase
    {
        private List<WaferInfo> _wafers = new List<WaferInfo>();

        public List<WaferInfo> Wafers
        {
            get { return _wafers; }
            set { _wafers = value; NotifyOfPropertyChange("Wafers"); }
        }
    }

    /// <summary>
    /// The modules of the tool by name.
    /// </summary>
    public static class ModuleManager
    {
        public static Dictionary<string, ModuleInfo> ModuleInfos { get; } = new Dictionary<string, ModuleInfo>();

        static ModuleManager()
        {
            foreach (var module in new[] { "LP1", "LP2", "EfemRobot", "Aligner", "TMRobot", "LLA", "LLB", "PM1", "PM2", "PM3", "PM4", "PM5", "PM6" })
                ModuleInfos[module] = new ModuleInfo(module);
        }

        /// <summary>
        /// Reads the modules' wafers from the RT, top slot first. A module keeps its WaferInfo
        /// objects while its slot count stays, so what the UI set on them stays too.
        /// </summary>
        public static void Refresh(params ModuleInfo[] modules)
        {
            var reader = new WaferStatusImp(QueryDataClient.Instance.Service);
            foreach (var module in modules)
            {
                var wafers = reader.GetWaferStatus(module.ModuleID);
                wafers.Reverse();
                var current = module.WaferManager.Wafers;
                if (current.Count != wafers.Count)
                {
                    module.WaferManager.Wafers = wafers;
                    continue;
                }
                for (var i = 0; i < wafers.Count; i++)
                {
                    current[i].WaferID = wafers[i].WaferID;
                    current[i].SourceName = wafers[i].SourceName;
                    current[i].WaferStatus = wafers[i].WaferStatus;
                }
            }
        }
    }

    /// <summary>
    /// Asks the RT to move a wafer from one slot to another.
    /// </summary>
    public class WaferMoveManager
    {
        public static WaferMoveManager Instance { get; } = new WaferMoveManager();

        public void TransferWafer(Slot from, Slot to, float coolingTime)
        {
            InvokeClient.Instance.Service.DoOperation("System.MoveWafer", from.ModuleID, from.SlotID, to.ModuleID, to.SlotID, coolingTime);
        }
    }

    /// <summary>
    /// The right-click menu of a slot: create or delete its wafer; none in auto mode.
    /// </summary>
    public class ContextMenuManager
    {
        public static ContextMenuManager Instance { get; } = new ContextMenuManager();

        public bool IsAutoMode { get; set; }

        public ContextMenu GetSlotMenus(Slot slot)
        {
            if (slot == null || IsAutoMode) return null;
            var menu = new ContextMenu();
            foreach (var operation in new[] { "CreateWafer", "DeleteWafer" })
            {
                var item = new MenuItem { Header = operation };
                item.Click += (s, e) => InvokeClient.Instance.Service.DoOperation("System." + operation, slot.ModuleID, slot.SlotID);
                menu.Items.Add(item);
            }
            return menu;
        }
    }
}
