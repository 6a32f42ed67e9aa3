/*
 * Drives the factory-host link screen. Subscribed system values for communication, control and
 * spooling are parsed into enums, and the IsEnable* properties turn those states into which
 * buttons can be used. Each Fa* action sends one named FA command through the shared InvokeClient
 * service. It sends only when the permission read for the FA menu at construction is read-write;
 * otherwise the call does nothing.
 */
using System;
using Torrozo.Core.Util;
using MECF.Framework.Common;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase;
using VirgoUI.Client.Models.Sys;


namespace VirgoUI.Client.Models.Operate.FA
{
    public class FAViewModel : UiViewModelBase
    {
        /// <summary>
        /// This is read once in the constructor, so a permission change takes effect only when a
        /// new view model is created.
        /// </summary>
        int MenuPermission;

        [Subscription("System.CommunicationStatus")]
        public string HostCommunicationStatus { get; set; }

        [Subscription("System.ControlStatus")]
        public string HostControlStatus { get; set; }

        [Subscription("System.SpoolingState")]
        public int SpoolingState { get; set; }

        [Subscription("System.SpoolingActual")]
        public string SpoolingActual { get; set; }

        [Subscription("System.SpoolingTotal")]
        public string SpoolingTotal { get; set; }

        [Subscription("System.SpoolingFullTime")]
        public string SpoolingFullTime { get; set; }

        [Subscription("System.SpoolingStartTime")]
        public string SpoolingStartTime { get; set; }

        [Subscription("System.IsSpoolingEnable")]
        public bool IsSpoolingEnable { get; set; }

        public CommunicationState FACommunicationState
        {
            // An empty or null status counts as Disabled. Any other text must match a
            // CommunicationState member name exactly, or Enum.Parse throws.
            get { return string.IsNullOrEmpty(HostCommunicationStatus) ? CommunicationState.Disabled : (CommunicationState)Enum.Parse(typeof(CommunicationState), HostCommunicationStatus); }
        }
        public ControlState FAControlState
        {
            // This parses the same way: an empty status gives Unknown, and "OnlineRemote" parses
            // to ControlState.OnlineRemote.
            get { return string.IsNullOrEmpty(HostControlStatus) ? ControlState.Unknown : (ControlState)Enum.Parse(typeof(ControlState), HostControlStatus); }
        }

        /// <summary>
        /// Enable and Disable are mutually exclusive, so exactly one is true for any communication
        /// state.
        /// </summary>
        public bool IsEnableEnable
        {
            get
            {
                return FACommunicationState == CommunicationState.Disabled;

            }
        }
        public bool IsEnableDisable
        {
            get
            {
                return FACommunicationState != CommunicationState.Disabled;
            }
        }

        public bool IsEnableOnline
        {
            get
            {
                // Going online is offered when the state is Unknown or EquipmentOffline, which
                // includes the empty-status case.
                return FAControlState == ControlState.Unknown || FAControlState == ControlState.EquipmentOffline;
            }
        }
        public bool IsEnableOffline
        {
            get
            {
                // This is true for every control state except EquipmentOffline. So Unknown enables
                // both Online and Offline, while AttemptOnline and HostOffline enable only
                // Offline.
                return FAControlState == ControlState.Unknown || FAControlState != ControlState.EquipmentOffline;
            }
        }

        public bool IsEnableLocal
        {
            get
            {
                // Switching to local is possible only from OnlineRemote, and switching to remote
                // only from OnlineLocal, so in any other state both buttons are disabled.
                return FAControlState == ControlState.OnlineRemote;
            }
        }
        public bool IsEnableRemote
        {
            get
            {
                return FAControlState == ControlState.OnlineLocal;
            }
        }

        public bool IsEnableEnableSpooling
        {
            get
            {
                // The spooling buttons mirror the subscribed IsSpoolingEnable flag, so exactly one
                // of them is usable at a time.
                return !IsSpoolingEnable;
            }
        }
        public bool IsEnableDisableSpooling
        {
            get
            {
                return IsSpoolingEnable;
            }
        }

        public FAViewModel()
        {
            MenuPermission = BaseApp.Instance.GetPermission("FA");
            DisplayName = "FA";
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        public void FaEnable()
        {
            // Without read-write permission the command is dropped silently. Every Fa* method repeats
            // this check before calling DoOperation.
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FAEnable");
        }

        public void FaDisable()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FADisable");
        }

        public void FaOnline()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FAOnline");
        }
        public void FaOffline()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FAOffline");
        }

        public void FaLocal()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FALocal");
        }
        public void FaRemote()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FARemote");
        }

        public void FaEnableSpooling()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FAEnableSpooling");
        }
        public void FaDisableSpooling()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FADisableSpooling");
        }

        /// <summary>
        /// Member names must match the text published in System.CommunicationStatus, because
        /// FACommunicationState parses by name.
        /// </summary>
        public enum CommunicationState
        {
            Disabled,
            Enabled,
            EnabledNotCommunicating,
            EnabledCommunicating,
            WaitCRA,
            WaitDelay,
            WaitCRFromHost
        }

        /// <summary>
        /// This is parsed by name from System.ControlStatus, and Unknown is also the fallback for
        /// an empty status.
        /// </summary>
        public enum ControlState
        {
            Unknown,
            EquipmentOffline,
            AttemptOnline,
            HostOffline,
            OnlineLocal,
            OnlineRemote
        }

    }
}
