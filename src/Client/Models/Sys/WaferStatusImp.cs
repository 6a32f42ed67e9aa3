/*
 * Turns the wafer array a module publishes into UI WaferInfo records, one per slot, each with a
 * numeric display state. GetWaferStatus reads the array through the shared QueryDataClient
 * singleton and converts each entry along with its array position. It returns an empty list when
 * the data is missing or is not a WaferInfo array.
 */
using Torrozo.Core.Common;
using Torrozo.Core.Util;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase;
using System.Collections.Generic;
using WaferInfo = OpenSEMI.ClientBase.WaferInfo;
using WaferStatus = Torrozo.Core.Common.WaferStatus;

namespace VirgoUI.Client.Models.Sys
{
    public class WaferStatusImp
    {
        private IQueryDataService DataService;

        public WaferStatusImp(IQueryDataService dataService)
        {
            DataService = dataService;
        }

        public List<WaferInfo> GetWaferStatus(string moduleID)
        {
            List<WaferInfo> infolist = new List<WaferInfo>();
            // For moduleID "LP1" the data key is "LP1.ModuleWaferList".
            string data = moduleID + ".ModuleWaferList";
            if (Singleton<QueryDataClient>.Instance.Service.GetData(data) is Torrozo.Core.Common.WaferInfo[] list)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    infolist.Add(WaferInfoConverter(list[i], moduleID, i));
                }
            }
            return infolist;
        }

        private WaferInfo WaferInfoConverter(Torrozo.Core.Common.WaferInfo awafer, string modid, int slotid)
        {
            WaferInfo info = new WaferInfo();
            info.ModuleID = modid;
            info.SlotID = slotid;
            // SlotID keeps the zero-based array position while SlotIndex is one-based, so array
            // entry 0 is shown as slot 1.
            info.SlotIndex = slotid + 1;
            info.WaferID = awafer.WaferID;
            info.SourceName = awafer.WaferOrigin;
            info.WaferStatus = WaferStatusConverter(awafer);
            return info;
        }

        /// <summary>
        /// Maps the core status to a CassetteSlotMappingForUI value cast to int: no wafer gives
        /// None, a waiting wafer gives ExistWafer, and an InProcess_PRE wafer is split by its
        /// ProcessState.
        /// </summary>
        private int WaferStatusConverter(Torrozo.Core.Common.WaferInfo awafer)
        {
            if (awafer.Status == WaferStatus.None)
                return (int)CassetteSlotMappingForUI.None;
            else if (awafer.Status == WaferStatus.InProcess_PRE)
            {
                switch (awafer.ProcessState)
                {
                    case EnumWaferProcessStatus.Process:
                        return (int)CassetteSlotMappingForUI.InProcess;
                    case EnumWaferProcessStatus.Finish:
                        return (int)CassetteSlotMappingForUI.ProcessEnd;
                    case EnumWaferProcessStatus.Abort:
                        return (int)CassetteSlotMappingForUI.ProcessAbort;
                    case EnumWaferProcessStatus.WaitProcess:
                        // A wafer waiting for processing counts as Assign only when a process job
                        // is attached; otherwise it is shown as simply present.
                        if (awafer.ProcessJob == null)
                            return (int)CassetteSlotMappingForUI.ExistWafer;
                        else
                            return (int)CassetteSlotMappingForUI.Assign;
                }
            }
            else if (awafer.Status == WaferStatus.WaitProcess)
            {
                return (int)CassetteSlotMappingForUI.ExistWafer;
            }

            // Any other status, and an InProcess_PRE wafer whose ProcessState matches none of the
            // cases, falls through to CheckWarn.
            return (int)CassetteSlotMappingForUI.CheckWarn;
        }
    }
}
