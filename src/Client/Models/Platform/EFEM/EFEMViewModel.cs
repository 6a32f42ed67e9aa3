/*
 * Serves as the view model for an equipment front-end screen. It exposes live load port, aligner,
 * cooling station, robot and process module values as bindable properties, and turns operator
 * choices into remote operations. Properties tagged with Subscription carry values keyed by data
 * names such as "LP1.Status", and computed properties derive colours, visibilities, wafer-size
 * labels and button enable flags from them. Each module selection setter rebuilds its matching
 * slot list and resets the slot, so a command reads a module, slot and blade that belong together.
 * OnInitialize loads the menu permission, and OnActivate reads configuration; every command
 * returns without acting unless that permission is read-write, then sends an operation through
 * InvokeClient or LoadPortProvider.
 */
#region using

using System;
using System.Collections.Generic;
using System.Windows;
using Torrozo.Core.Common;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.Util;
using Torrozo.Sorter.Common;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.Equipment;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase;
using VirgoCommon;
using VirgoUI.Client.Models.Operate;
using VirgoUI.Client.Models.Platform.LoadPort;
using VirgoUI.Client.Models.Sys;

#endregion

namespace VirgoUI.Client.Models.Platform.EFEM
{
    /// <summary>
    /// The type-dependent properties and the permission check read fields that only OnActivate and
    /// OnInitialize fill; until OnActivate runs, _efemType keeps its FutureEfem default.
    /// </summary>
    public class EFEMViewModel : UiViewModelBase
    {
        /// <summary>
        /// Maps each position name from GetExtendPos to the short code RobotExtend sends, e.g.
        /// "GoBackPut" becomes "P4". The keys must stay identical to GetExtendPos's strings,
        /// because the dictionary indexer in RobotExtend throws KeyNotFoundException for any other
        /// name. It is static, so all instances share it.
        /// </summary>
        private static Dictionary<string, string> ExtendParam = new Dictionary<string, string>() { {"GoIntoGet", "GB"}, { "GoBackGet", "G4" }, { "GoIntoPut", "PB" }, { "GoBackPut", "P4" } };
        /// <summary>
        /// Visibility properties, EnableWaferSize and GetWaferSize all branch on this value, which
        /// OnActivate replaces from "EFEM.EfemType".
        /// </summary>
        private EfemType _efemType = EfemType.FutureEfem;

        /// <summary>
        /// Filled from BaseApp in OnInitialize; every command compares it with MP_READ_WRITE and
        /// returns silently on any other value.
        /// </summary>
        private int MenuPermission;

        /// <summary>
        /// The blade names offered for selection; the constructor selects "Blade1", the first
        /// entry, for every blade choice.
        /// </summary>
        private List<string> _blades = new List<string>() { "Blade1", "Blade2" };

        [Subscription("LP1.Status")]
        public string LP1Status { get; set; }

        /// <summary>
        /// The three status background properties pass the raw state string to
        /// GetUnitStatusBackground on every read, so they follow whatever value the state property
        /// currently holds.
        /// </summary>
        public string LP1StatusBackground => GetUnitStatusBackground(LP1Status);

        [Subscription("LP1.IsMapped")]
        public bool IsLP1Mapped { get; set; }

        [Subscription("LP2.Status")]
        public string LP2Status { get; set; }

        public string LP2StatusBackground => GetUnitStatusBackground(LP2Status);

        [Subscription("LP2.IsMapped")]
        public bool IsLP2Mapped { get; set; }

        [Subscription("EFEM.FsmState")]
        public string EfemStatus { get; set; }

        public string EfemStatusBackground => GetUnitStatusBackground(EfemStatus);

        [Subscription("PMA.IsAutoMode")] public bool PMAIsAutoMode { get; set; }

        [Subscription("PMB.IsAutoMode")]
        public bool PMBIsAutoMode { get; set; }

        [Subscription("PMA.IsOnline")]
        public bool PMAIsOnline { get; set; }

        [Subscription("PMB.IsOnline")]
        public bool PMBIsOnline { get; set; }

        /// <summary>
        /// Composes a label from the two PMA flags, e.g. auto mode true and online false gives
        /// "PMA/Auto/Offline"; PMBState follows the same pattern.
        /// </summary>
        public string PMAState => "PMA/" + (PMAIsAutoMode ? "Auto/" : "Manual/") + (PMAIsOnline ? "Online" : "Offline");

        public string PMBState => "PMB/" + (PMBIsAutoMode ? "Auto/" : "Manual/") + (PMBIsOnline ? "Online" : "Offline");

        private string _SelectedModule;
        /// <summary>
        /// The setter rebuilds Slots for the new module and resets the slot to 1 before notifying,
        /// so slot 20 chosen on a 25-slot load port can't stay selected on a one-slot aligner. An
        /// unknown module yields an empty list, but the slot is still set to 1.
        /// </summary>
        public string SelectedModule
        {
            get
            {
                return _SelectedModule;
            }
            set
            {
                _SelectedModule = value;
                Slots = GetSlotsByModule(_SelectedModule);
                SelectedSlot = 1;
                NotifyOfPropertyChange(() => SelectedModule);
            }
        }
        private string _PickSelectedModule;
        /// <summary>
        /// Same pattern as SelectedModule, feeding RobotPick: choosing LP2 gives PickSlots 1
        /// through 25 and PickSelectedSlot 1.
        /// </summary>
        public string PickSelectedModule
        {
            get
            {
                return _PickSelectedModule;
            }
            set
            {
                _PickSelectedModule = value;
                PickSlots = GetSlotsByModule(_PickSelectedModule);
                PickSelectedSlot = 1;
                NotifyOfPropertyChange(() => PickSelectedModule);
            }
        }
        private string _PlaceSelectedModule;
        /// <summary>
        /// Same pattern for RobotPlace: choosing Aligner1 gives PlaceSlots containing only 1, and
        /// PlaceSelectedSlot 1.
        /// </summary>
        public string PlaceSelectedModule
        {
            get
            {
                return _PlaceSelectedModule;
            }
            set
            {
                _PlaceSelectedModule = value;
                PlaceSlots = GetSlotsByModule(_PlaceSelectedModule);
                PlaceSelectedSlot = 1;
                NotifyOfPropertyChange(() => PlaceSelectedModule);
            }
        }
        private string _ExtendSelectedModule;
        /// <summary>
        /// Extend positions don't depend on the module, so the list is always the four names from
        /// GetExtendPos. The selection resets to the first entry, "GoIntoGet", which is a key of
        /// ExtendParam, so RobotExtend can look it up right away.
        /// </summary>
        public string ExtendSelectedModule
        {
            get
            {
                return _ExtendSelectedModule;
            }
            set
            {
                _ExtendSelectedModule = value;
                ExtendSlots = GetExtendPos();
                ExtendSelectedSlot = ExtendSlots[0];
                NotifyOfPropertyChange(() => ExtendSelectedModule);
            }
        }
        /// <summary>
        /// Returns a new list on each call. Its entries must match ExtendParam's keys for
        /// RobotExtend, and RobotRetract indexes this list by RetractSelectedSlot.
        /// </summary>
        private List<string> GetExtendPos()
        {
            return new List<string>() { "GoIntoGet", "GoBackGet", "GoIntoPut", "GoBackPut" };
        }
        private string _RetractSelectedModule;
        /// <summary>
        /// Refreshes RetractSlots but leaves RetractSelectedSlot unchanged. RobotRetract treats
        /// that int as a zero-based index into this four-item list, so it must stay between 0 and
        /// 3; 0 selects "GoIntoGet".
        /// </summary>
        public string RetractSelectedModule
        {
            get
            {
                return _RetractSelectedModule;
            }
            set
            {
                _RetractSelectedModule = value;
                RetractSlots = GetExtendPos();
                NotifyOfPropertyChange(() => RetractSelectedModule);
            }
        }
        private string _MapSelectedModule;
        /// <summary>
        /// Mapping acts on a whole load port, so no slot list is built here; only MapSelectedSlot
        /// is reset to 1.
        /// </summary>
        public string MapSelectedModule
        {
            get
            {
                return _MapSelectedModule;
            }
            set
            {
                _MapSelectedModule = value;
                MapSelectedSlot = 1;
                NotifyOfPropertyChange(() => MapSelectedModule);
            }
        }

        /// <summary>
        /// Set in OnActivate from "EFEM.EnableGrip": Visible when true, Hidden (space kept in
        /// layout) otherwise.
        /// </summary>
        public Visibility GripVisibility { get; set; }
        /// <summary>
        /// These flags read _efemType. FutureEfem shows the cassette door, mapping and wafer-size
        /// controls; JetEfem shows the load/unload and carrier ID controls instead.
        /// </summary>
        public Visibility CassetteDoorVisibility => _efemType == EfemType.FutureEfem ? Visibility.Visible : Visibility.Collapsed;

        public Visibility LoadUnloadVisibility => _efemType == EfemType.JetEfem ? Visibility.Visible : Visibility.Collapsed;

        public Visibility MapVisibility => _efemType == EfemType.FutureEfem ? Visibility.Visible : Visibility.Collapsed;

        public Visibility CIDVisibility => _efemType == EfemType.FutureEfem ? Visibility.Collapsed : Visibility.Visible;

        public bool EnableWaferSize => _efemType == EfemType.FutureEfem;

        /// <summary>
        /// Every LP1 button flag follows Foup1Present, so all LP1 buttons enable or disable
        /// together once the cassette state reads Normal. The LP2 flags do the same with
        /// Foup2Present.
        /// </summary>
        public bool EnableCIDLP1 => Foup1Present;

        public bool EnableLoadLP1 => Foup1Present;

        public bool EnableUnloadLP1 => Foup1Present;

        public bool EnableHomeLP1 => Foup1Present;

        public bool EnableLockLP1 => Foup1Present;

        public bool EnableUnlockLP1 => Foup1Present;

        public bool EnableCIDLP2 => Foup2Present;

        public bool EnableLoadLP2 => Foup2Present;

        public bool EnableHomeLP2 => Foup2Present;

        public bool EnableUnloadLP2 => Foup2Present;

        public bool EnableLockLP2 => Foup2Present;

        public bool EnableUnlockLP2 => Foup2Present;

        [Subscription("EFEM.CassetteDoor")]
        public LidState CassetteDoorStatus { get; set; }

        /// <summary>
        /// Same test as Foup1Present and Foup2Present: a carrier counts as present only when the
        /// cassette state is exactly Normal, and any other state counts as absent.
        /// </summary>
        public bool IsLP1PresentFeedback => LP1CassetteState == LoadportCassetteState.Normal;
        public bool IsLP2PresentFeedback => LP2CassetteState == LoadportCassetteState.Normal;

        [Subscription("LP1.IsClamped")]
        public bool IsLP1ClampedFeedback { get; set; }

        [Subscription("LP2.IsClamped")]
        public bool IsLP2ClampedFeedback { get; set; }

        [Subscription("LP1.CassetteState")]
        public LoadportCassetteState LP1CassetteState { get; set; }

        [Subscription("LP2.CassetteState")]
        public LoadportCassetteState LP2CassetteState { get; set; }

        public bool Foup1Present => LP1CassetteState == LoadportCassetteState.Normal;
        public bool Foup2Present => LP2CassetteState == LoadportCassetteState.Normal;

        [Subscription("EfemRobot.RobotMoveInfo")]
        public RobotMoveInfo EfemRobotMoveInfo { get; set; }
        public List<string> Blades
        {
            get
            {
                return _blades;
            }
            set
            {
                _blades = value;
                NotifyOfPropertyChange(() => Blades);
            }
        }
        private int _SelectedSlot;
        public int SelectedSlot
        {
            get
            {
                return _SelectedSlot;
            }
            set
            {
                _SelectedSlot = value;
                NotifyOfPropertyChange(() => SelectedSlot);
            }
        }
        private int _PickSelectedSlot;
        public int PickSelectedSlot
        {
            get
            {
                return _PickSelectedSlot;
            }
            set
            {
                _PickSelectedSlot = value;
                NotifyOfPropertyChange(() => PickSelectedSlot);
            }
        }
        private string _pickSelectedBlade;
        public string PickSelectedBlade
        {
            get
            {
                return _pickSelectedBlade;
            }
            set
            {
                _pickSelectedBlade = value;
                NotifyOfPropertyChange(() => PickSelectedBlade);
            }
        }
        private int _PlaceSelectedSlot;
        public int PlaceSelectedSlot
        {
            get
            {
                return _PlaceSelectedSlot;
            }
            set
            {
                _PlaceSelectedSlot = value;
                NotifyOfPropertyChange(() => PlaceSelectedSlot);
            }
        }
        private string _placeSelectedBlade;
        public string PlaceSelectedBlade
        {
            get
            {
                return _placeSelectedBlade;
            }
            set
            {
                _placeSelectedBlade = value;
                NotifyOfPropertyChange(() => PlaceSelectedBlade);
            }
        }
        private string _ExtendSelectedSlot;
        public string ExtendSelectedSlot
        {
            get
            {
                return _ExtendSelectedSlot;
            }
            set
            {
                _ExtendSelectedSlot = value;
                NotifyOfPropertyChange(() => ExtendSelectedSlot);
            }
        }
        private string _extendSelectedBlade;
        public string ExtendSelectedBlade
        {
            get
            {
                return _extendSelectedBlade;
            }
            set
            {
                _extendSelectedBlade = value;
                NotifyOfPropertyChange(() => ExtendSelectedBlade);
            }
        }
        private string _gripSelectedBlade;
        public string GripSelectedBlade
        {
            get
            {
                return _gripSelectedBlade;
            }
            set
            {
                _gripSelectedBlade = value;
                NotifyOfPropertyChange(() => GripSelectedBlade);
            }
        }
        private string _ungripSelectedBlade;
        public string UngripSelectedBlade
        {
            get
            {
                return _ungripSelectedBlade;
            }
            set
            {
                _ungripSelectedBlade = value;
                NotifyOfPropertyChange(() => UngripSelectedBlade);
            }
        }
        private int _RetractSelectedSlot;
        public int RetractSelectedSlot
        {
            get
            {
                return _RetractSelectedSlot;
            }
            set
            {
                _RetractSelectedSlot = value;
                NotifyOfPropertyChange(() => RetractSelectedSlot);
            }
        }
        private int _MapSelectedSlot;
        public int MapSelectedSlot
        {
            get
            {
                return _MapSelectedSlot;
            }
            set
            {
                _MapSelectedSlot = value;
                NotifyOfPropertyChange(() => MapSelectedSlot);
            }
        }

        /// <summary>
        /// Offered for both pick and place; the constructor fills it with the six names that
        /// RobotPick and RobotPlace accept.
        /// </summary>
        private List<string> _pickModules;
        public List<string> PickPlaceModules
        {
            get
            {
                return _pickModules;
            }
            set
            {
                _pickModules = value;
                NotifyOfPropertyChange(() => PickPlaceModules);
            }
        }
        /// <summary>
        /// Load ports offered for mapping; the constructor fills it with LP1 and LP2.
        /// </summary>
        private List<string> _mapModules;
        public List<string> MapModules
        {
            get
            {
                return _mapModules;
            }
            set
            {
                _mapModules = value;
                NotifyOfPropertyChange(() => MapModules);
            }
        }
        /// <summary>
        /// Process modules offered for extend and retract; the constructor fills it with PMA and
        /// PMB.
        /// </summary>
        private List<string> _extendModules;
        public List<string> ExtendRetractModules
        {
            get
            {
                return _extendModules;
            }
            set
            {
                _extendModules = value;
                NotifyOfPropertyChange(() => ExtendRetractModules);
            }
        }
        private List<int> _slots;
        public List<int> Slots
        {
            get
            {
                return _slots;
            }
            set
            {
                _slots = value;
                NotifyOfPropertyChange(() => Slots);
            }
        }
        private List<int> _Pickslots;
        public List<int> PickSlots
        {
            get
            {
                return _Pickslots;
            }
            set
            {
                _Pickslots = value;
                NotifyOfPropertyChange(() => PickSlots);
            }
        }
        private List<int> _Placeslots;
        public List<int> PlaceSlots
        {
            get
            {
                return _Placeslots;
            }
            set
            {
                _Placeslots = value;
                NotifyOfPropertyChange(() => PlaceSlots);
            }
        }
        private List<string> _Extendslots;
        public List<string> ExtendSlots
        {
            get
            {
                return _Extendslots;
            }
            set
            {
                _Extendslots = value;
                NotifyOfPropertyChange(() => ExtendSlots);
            }
        }
        private List<string> _Retractslots;
        public List<string> RetractSlots
        {
            get
            {
                return _Retractslots;
            }
            set
            {
                _Retractslots = value;
                NotifyOfPropertyChange(() => RetractSlots);
            }
        }

        #region LoadPort1
        [Subscription("LP1.IsLoaded")]
        public bool IsLoadedLP1 { get; set; }
        [Subscription("LP1.FsmState")]
        public string StateLP1 { get; set; }
        [Subscription("LP1.CarrierId")]
        public string CarrierIdLP1 { get; set; }
        [Subscription("LP1.SmartTag")]
        public string SmartTagLP1 { get; set; }

        [Subscription("LP1.WaferSize")]
        public string LP1WaferSize { get; set; }
        /// <summary>
        /// Shows "--" unless the LP1 cassette is Normal. Otherwise it shows the text from
        /// GetWaferSize, which is empty on JetEfem.
        /// </summary>
        public string WaferSizeLP1 => LP1CassetteState == LoadportCassetteState.Normal ? GetWaferSize(LP1WaferSize) : "--";

        #endregion
        #region LoadPort2
        [Subscription("LP2.IsLoaded")]
        public bool IsLoadedLP2 { get; set; }
        [Subscription("LP2.FsmState")]
        public string StateLP2 { get; set; }
        [Subscription("LP2.CarrierId")]
        public string CarrierIdLP2 { get; set; }
        /// <summary>
        /// Holds the raw LP2 tag value; SmartTagLP2 below exposes it read-only.
        /// </summary>
        [Subscription("LP2.SmartTag")]
        public string _smartTagLP2 { get; set; }
        public string SmartTagLP2
        {
            get { return _smartTagLP2; }
        }
        [Subscription("LP2.WaferSize")]
        public string LP2WaferSize { get; set; }
        public string WaferSizeLP2 => LP2CassetteState == LoadportCassetteState.Normal ? GetWaferSize(LP2WaferSize) : "--";
        #endregion

        #region Aligner 1
        [Subscription("Aligner1.WaferSize")]
        public string Aligner1WaferSize { get; set; }

        /// <summary>
        /// The aligner, cooling, robot and process module size labels call GetWaferSize directly,
        /// with no presence check like the load port ones.
        /// </summary>
        public string WaferSizeAligner1 => GetWaferSize(Aligner1WaferSize);

        #endregion

        #region Aligner 2
        [Subscription("Aligner2.WaferSize")]
        public string Aligner2WaferSize { get; set; }

        public string WaferSizeAligner2 => GetWaferSize(Aligner2WaferSize);

        #endregion

        #region Cooling Station 1
        [Subscription("Cooling1.WaferSize")]
        public string Cooling1WaferSize { get; set; }

        public string WaferSizeCooling1 => GetWaferSize(Cooling1WaferSize);

        #endregion

        #region Cooling Station 2
        [Subscription("Cooling2.WaferSize")]
        public string Cooling2WaferSize { get; set; }

        public string WaferSizeCooling2 => GetWaferSize(Cooling2WaferSize);
        #endregion

        #region EFEM Robot
        [Subscription("EfemRobot.WaferSize")]
        public string EfemRobotWaferSize { get; set; }

        public string WaferSizeEfemRobot => GetWaferSize(EfemRobotWaferSize);

        #endregion

        #region PMA

        [Subscription("PMA.WaferSize")]
        public string PMAWaferSize { get; set; }

        public string WaferSizePMA => GetWaferSize(PMAWaferSize);

        #endregion

        #region PMB

        [Subscription("PMB.WaferSize")]
        public string PMBWaferSize { get; set; }

        public string WaferSizePMB => GetWaferSize(PMBWaferSize);

        #endregion

        #region WaferSize

        /// <summary>
        /// The three numbers GetWaferSize shows for the codes "WS3", "WS4" and "WS6", in that
        /// order.
        /// </summary>
        [Subscription("EFEM.SmallWafer")]
        public int SmallWafer { get; set; }

        [Subscription("EFEM.MidWafer")]
        public int MidWafer { get; set; }

        [Subscription("EFEM.BigWafer")]
        public int BigWafer { get; set; }

        /// <summary>
        /// Each of these flags is true only when the module's raw code equals the named string. For
        /// example, PMAWaferSize "WS4" makes WaferSizePMA_4 true and the other two PMA flags false.
        /// The empty setters discard any value written back, so the size code remains their only
        /// source.
        /// </summary>
        public bool WaferSizePMA_3
        {
            get { return PMAWaferSize == "WS3"; }
            set { }
        }

        public bool WaferSizePMA_4
        {
            get { return PMAWaferSize == "WS4"; }
            set { }
        }

        public bool WaferSizePMA_6
        {
            get { return PMAWaferSize == "WS6"; }
            set { }
        }

        public bool WaferSizePMB_3
        {
            get { return PMBWaferSize == "WS3"; }
            set { }
        }

        public bool WaferSizePMB_4
        {
            get { return PMBWaferSize == "WS4"; }
            set { }
        }

        public bool WaferSizePMB_6
        {
            get { return PMBWaferSize == "WS6"; }
            set { }
        }

        public bool WaferSizeCooling2_3
        {
            get { return Cooling2WaferSize == "WS3"; }
            set { }
        }

        public bool WaferSizeCooling2_4
        {
            get { return Cooling2WaferSize == "WS4"; }
            set { }
        }

        public bool WaferSizeCooling2_6
        {
            get { return Cooling2WaferSize == "WS6"; }
            set { }
        }

        public bool WaferSizeCooling1_3
        {
            get { return Cooling1WaferSize == "WS3"; }
            set { }
        }

        public bool WaferSizeCooling1_4
        {
            get { return Cooling1WaferSize == "WS4"; }
            set { }
        }

        public bool WaferSizeCooling1_6
        {
            get { return Cooling1WaferSize == "WS6"; }
            set { }
        }

        public bool WaferSizeAligner2_3
        {
            get { return Aligner2WaferSize == "WS3"; }
            set { }
        }

        public bool WaferSizeAligner2_4
        {
            get { return Aligner2WaferSize == "WS4"; }
            set { }
        }

        public bool WaferSizeAligner2_6
        {
            get { return Aligner2WaferSize == "WS6"; }
            set { }
        }

        public bool WaferSizeAligner1_3
        {
            get { return Aligner1WaferSize == "WS3"; }
            set { }
        }

        public bool WaferSizeAligner1_4
        {
            get { return Aligner1WaferSize == "WS4"; }
            set { }
        }

        public bool WaferSizeAligner1_6
        {
            get { return Aligner1WaferSize == "WS6"; }
            set { }
        }

        public bool WaferSizeEfemRobot_3
        {
            get { return EfemRobotWaferSize == "WS3"; }
            set { }
        }

        public bool WaferSizeEfemRobot_4
        {
            get { return EfemRobotWaferSize == "WS4"; }
            set { }
        }

        public bool WaferSizeEfemRobot_6
        {
            get { return EfemRobotWaferSize == "WS6"; }
            set { }
        }
        #endregion

        #region PMA Slit Valve State
        /// <summary>
        /// Reports open only when cylinder data exists, the open feedback is on and the close
        /// feedback is off. Missing data, or both feedbacks on at once, reads as not open.
        /// </summary>
        public bool PMASlitValveIsOpen
        {
            get
            {
                return SlitDoorDataA != null && SlitDoorDataA.OpenFeedback && !SlitDoorDataA.CloseFeedback;
            }
        }

        [Subscription("PMA.SlitDoor.DeviceData")]
        public AITCylinderData SlitDoorDataA { get; set; }
        #endregion

        #region PMB Slit Valve State
        /// <summary>
        /// Same rule as PMASlitValveIsOpen, applied to the PMB cylinder data.
        /// </summary>
        public bool PMBSlitValveIsOpen
        {
            get
            {
                return SlitDoorDataB != null && SlitDoorDataB.OpenFeedback && !SlitDoorDataB.CloseFeedback;
            }
        }

        [Subscription("PMB.SlitDoor.DeviceData")]
        public AITCylinderData SlitDoorDataB { get; set; }
        #endregion

        /// <summary>
        /// Turns a raw size code into the text shown next to a module. JetEfem always gets an empty
        /// string. Otherwise the code must be a key of _waferSizeMap, and "WS3", "WS4" and "WS6"
        /// return SmallWafer, MidWafer and BigWafer as text; for example, "WS6" with BigWafer 200
        /// gives "200". Null or any other code returns an empty string.
        /// </summary>
        private string GetWaferSize(string size)
        {
            if (_efemType == EfemType.JetEfem)
                return "";

            if (size != null && _waferSizeMap.ContainsKey(size))
            {
                switch (size)
                {
                    case "WS3":
                        return SmallWafer.ToString();
                    case "WS4":
                        return MidWafer.ToString();
                    case "WS6":
                        return BigWafer.ToString();
                    default:
                        return "";
                }
            }

            return "";
        }
        #region Blade 1 State
        [Subscription("EfemRobot.GripStateBlade1")]
        public string GripStateBlade1 { get; set; }

        /// <summary>
        /// Colour for blade 1: "ON" is Lime, "OFF" is Gray, and anything else, null included, is
        /// Yellow.
        /// </summary>
        public string Blade1GripStateColor
        {
            get
            {
                switch (GripStateBlade1)
                {
                    case "ON":
                        return "Lime";
                    case "OFF":
                        return "Gray";
                    default:
                        return "Yellow";
                }
            }
        }
        #endregion

        #region Blade 2 State
        [Subscription("EfemRobot.GripStateBlade2")]
        public string GripStateBlade2 { get; set; }

        /// <summary>
        /// Same colour mapping as Blade1GripStateColor, applied to blade 2.
        /// </summary>
        public string Blade2GripStateColor
        {
            get
            {
                switch (GripStateBlade2)
                {
                    case "ON":
                        return "Lime";
                    case "OFF":
                        return "Gray";
                    default:
                        return "Yellow";
                }
            }
        }
        #endregion


        /// <summary>
        /// These three are filled in OnActivate through MapWaferSize and then announced explicitly,
        /// since these auto-properties raise no change notification themselves.
        /// </summary>
        public WaferSize SmallPinWaferSize { get; set; }

        public WaferSize MediumPinWaferSize { get; set; }

        public WaferSize BigPinWaferSize { get; set; }

        /// <summary>
        /// In this class only its keys are read, as the membership check in GetWaferSize.
        /// </summary>
        public Dictionary<string, string> _waferSizeMap = new Dictionary<string, string>() {{"WS3", "3\'"},
            {"WS4", "4\'"},
            {"WS6", "6\'"}};


        /// <summary>
        /// Seeds the module lists, then assigns each selected module through its setter, so the
        /// slot lists and slot selections are built as a side effect. Pick and place start on LP1
        /// with slots 1 to 25 and slot 1, extend starts on PMA at "GoIntoGet", and map starts on
        /// LP1. Every blade choice starts as "Blade1".
        /// </summary>
        public EFEMViewModel()
        {
            DisplayName = "EFEM";
            _pickModules = new List<string>
            {
                ModuleName.LP1.ToString(),
                ModuleName.LP2.ToString(),
                ModuleName.Aligner1.ToString(),
                ModuleName.Aligner2.ToString(),
                ModuleName.Cooling1.ToString(),
                ModuleName.Cooling2.ToString(),
            };
            _mapModules = new List<string>
            {
                ModuleName.LP1.ToString(),
                ModuleName.LP2.ToString()
            };
            _extendModules = new List<string>
            {
                ModuleName.PMA.ToString(),
                ModuleName.PMB.ToString()
            };
            PickSelectedModule = ModuleName.LP1.ToString();
            PlaceSelectedModule = ModuleName.LP1.ToString();
            ExtendSelectedModule = ModuleName.PMA.ToString();
            RetractSelectedModule = ModuleName.PMA.ToString();
            MapSelectedModule = ModuleName.LP1.ToString();
            PickSelectedBlade = PlaceSelectedBlade = ExtendSelectedBlade = GripSelectedBlade = UngripSelectedBlade = "Blade1";
        }

        /// <summary>
        /// Reads configuration on each activation. The casts require the config values to be a
        /// boxed int or bool, otherwise they throw. Any EFEM type value other than JetEfem's falls
        /// back to FutureEfem.
        /// </summary>
        protected override void OnActivate()
        {
            SmallPinWaferSize = MapWaferSize((int)QueryDataClient.Instance.Service.GetConfig("System.SmallWafer"));
            MediumPinWaferSize = MapWaferSize((int)QueryDataClient.Instance.Service.GetConfig("System.MidWafer"));
            BigPinWaferSize = MapWaferSize((int)QueryDataClient.Instance.Service.GetConfig("System.BigWafer"));

            NotifyOfPropertyChange(() => SmallPinWaferSize);
            NotifyOfPropertyChange(() => MediumPinWaferSize);
            NotifyOfPropertyChange(() => BigPinWaferSize);
            _efemType = (int)QueryDataClient.Instance.Service.GetConfig("EFEM.EfemType") == (int)EfemType.JetEfem
                ? EfemType.JetEfem
                : EfemType.FutureEfem;
            GripVisibility = (bool)QueryDataClient.Instance.Service.GetConfig("EFEM.EnableGrip")
                ? Visibility.Visible
                : Visibility.Hidden;
            base.OnActivate();
        }

        /// <summary>
        /// Converts a configured number to the WaferSize member with the matching name, e.g. 8
        /// gives WS8. Any number not listed, 0 included, gives WS0.
        /// </summary>
        private WaferSize MapWaferSize(int value)
        {
            switch (value)
            {
                case 3:
                    return WaferSize.WS3;
                case 4:
                    return WaferSize.WS4;
                case 6:
                    return WaferSize.WS6;
                case 8:
                    return WaferSize.WS8;
                case 12:
                    return WaferSize.WS12;
                case 150:
                    return WaferSize.WS150;
                case 159:
                    return WaferSize.WS159;
                default:
                    return WaferSize.WS0;
            }
        }

        /// <summary>
        /// Builds a one-based slot list: 25 entries for LP1 and LP2, and one entry for the
        /// aligners, cooling stations and process modules. Null or any other name gives an empty
        /// list, because slotCount stays 0 and the loop never runs.
        /// </summary>
        private List<int> GetSlotsByModule(string module)
        {
            List<int> slots = new List<int>();
            int slotCount = 0;
            switch (module)
            {
                case "LP1":
                case "LP2":
                    slotCount = 25;
                    break;
                case "Aligner1":
                case "Aligner2":
                case "Cooling1":
                case "Cooling2":
                case "PMA":
                case "PMB":
                    slotCount = 1;
                    break;
            }
            for (int i = 0; i < slotCount; i++)
                slots.Add(i + 1);
            return slots;
        }

        /// <summary>
        /// Fetches the EFEM menu permission that every command checks, then runs the base
        /// initialization and InitModules.
        /// </summary>
        protected override void OnInitialize()
        {
            MenuPermission = BaseApp.Instance.GetPermission("EFEM");
            base.OnInitialize();

            InitModules();
        }

        /// <summary>
        /// When permitted, forwards the module and size unchanged to "System.SetWaferSize".
        /// </summary>
        public void SetWaferSize(string module, string size)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            InvokeClient.Instance.Service.DoOperation("System.SetWaferSize", module, size);
        }

        public void HomeAligner(string module)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // The operation name is built as "<module>.<operation>", so this works for whatever
            // module name the caller passes.
            InvokeClient.Instance.Service.DoOperation(string.Format("{0}.{1}", module, EfemOperation.Home));
        }

        /// <summary>
        /// Chooses which size code to send. It starts from Aligner1's code and overrides it for
        /// Aligner2, Cooling1 or Cooling2; any other module name, Aligner1 included, sends
        /// Aligner1's code.
        /// </summary>
        public void AlignAligner(string module)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            var wafersize = Aligner1WaferSize;
            if (module == ModuleName.Aligner2.ToString())
                wafersize = Aligner2WaferSize;
            if( module == ModuleName.Cooling1.ToString())
                wafersize = Cooling1WaferSize;
            if( module == ModuleName.Cooling2.ToString())
                wafersize = Cooling2WaferSize;

            InvokeClient.Instance.Service.DoOperation(string.Format("{0}.{1}", module, EfemOperation.Align), wafersize);
        }

        public void LiftAligner(string module)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // LiftAligner and LiftAlignerDown send the same Lift operation and differ only in the
            // true or false argument.
            InvokeClient.Instance.Service.DoOperation(string.Format("{0}.{1}", module, EfemOperation.Lift), true);
        }

        public void LiftAlignerDown(string module)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            InvokeClient.Instance.Service.DoOperation(string.Format("{0}.{1}", module, EfemOperation.Lift), false);
        }

        public void HomeEfem()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // The EFEM-level commands target the EFEM module. Reset is written as a literal name
            // here, while the other operation names come from EfemOperation.
            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EFEM}.{EfemOperation.Home}");
        }

        public void ResetEfem()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EFEM}.Reset");
        }

        public void ClearError()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EFEM}.{EfemOperation.ClearError}");
        }

        public void HomeRobot()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EfemRobot}.{EfemOperation.Home}");
        }

        public void AbortRobot()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EfemRobot}.{EfemOperation.Abort}");
        }

        public void RobotPick()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // Picks the source module's raw size code. A module outside the six pick/place names
            // throws ArgumentOutOfRangeException before anything is sent.
            var wafersize = PickSelectedModule == ModuleName.LP1.ToString() ? LP1WaferSize :
                            PickSelectedModule == ModuleName.LP2.ToString() ? LP2WaferSize :
                            PickSelectedModule == ModuleName.Aligner1.ToString() ? Aligner1WaferSize :
                            PickSelectedModule == ModuleName.Aligner2.ToString() ? Aligner2WaferSize :
                            PickSelectedModule == ModuleName.Cooling2.ToString() ? Cooling2WaferSize :
                            PickSelectedModule == ModuleName.Cooling1.ToString() ? Cooling1WaferSize : throw new ArgumentOutOfRangeException();
            // The slot is sent zero-based: UI slot 1 becomes 0, and slot 25 on a load port becomes
            // 24.
            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EfemRobot}.{EfemOperation.Pick}", PickSelectedModule, PickSelectedSlot - 1, wafersize, PickSelectedBlade);
        }

        public void RobotPlace()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // Same lookup as RobotPick, applied to the place target, with the same exception for
            // names outside the six.
            var wafersize = PlaceSelectedModule == ModuleName.LP1.ToString() ? LP1WaferSize :
                            PlaceSelectedModule == ModuleName.LP2.ToString() ? LP2WaferSize :
                            PlaceSelectedModule == ModuleName.Aligner1.ToString() ? Aligner1WaferSize :
                            PlaceSelectedModule == ModuleName.Aligner2.ToString() ? Aligner2WaferSize :
                            PlaceSelectedModule == ModuleName.Cooling1.ToString() ? Cooling1WaferSize :
                            PlaceSelectedModule == ModuleName.Cooling2.ToString() ? Cooling2WaferSize : throw new ArgumentOutOfRangeException();
            // Also converts the one-based UI slot to zero-based, e.g. slot 3 is sent as 2.
            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EfemRobot}.{EfemOperation.Place}", PlaceSelectedModule, PlaceSelectedSlot -1, wafersize, PlaceSelectedBlade);
        }

        public void RobotExtend()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // Translates the chosen position name through ExtendParam, e.g. "GoIntoGet" to "GB".
            // It sends the robot's own wafer size code rather than the target module's.
            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EfemRobot}.{EfemOperation.Extend}", ExtendSelectedModule, ExtendParam[ExtendSelectedSlot], ExtendSelectedBlade, EfemRobotWaferSize);
        }

        public void RobotRetract()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // Sends the position name itself, picked from RetractSlots by index, rather than an
            // ExtendParam code.
            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EfemRobot}.{EfemOperation.Retract}", RetractSelectedModule, RetractSlots[RetractSelectedSlot]);
        }
        public void RobotMap()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // The operation name starts with the chosen load port, e.g. "LP1." followed by the
            // Mapping operation name.
            InvokeClient.Instance.Service.DoOperation($"{MapSelectedModule}.{EfemOperation.Mapping}");
        }

        public void RobotGrip()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // Grip and ungrip share one Grip operation. The "ON" or "OFF" argument, together with
            // the separately selected blade, tells them apart.
            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EfemRobot}.{EfemOperation.Grip}", "ON", GripSelectedBlade);
        }

        public void RobotUngrip()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            InvokeClient.Instance.Service.DoOperation($"{ModuleName.EfemRobot}.{EfemOperation.Grip}", "OFF", UngripSelectedBlade);
        }

        public void MapLP(string moduleID)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            // The load port commands pass the module id through as given to LoadPortProvider,
            // after the same permission check as the robot commands.
            LoadPortProvider.Instance.MapLP(moduleID);
        }

        public void LoadLP(string moduleID)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            LoadPortProvider.Instance.LoadLP(moduleID);
        }

        public void UnloadLP(string moduleID)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            LoadPortProvider.Instance.UnloadLP(moduleID);
        }

        public void HomeLP(string moduleID)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            LoadPortProvider.Instance.Home(moduleID);
        }

        public void ResetLP(string moduleID)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            LoadPortProvider.Instance.Reset(moduleID);
        }

        public void LockLP(string moduleID)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            LoadPortProvider.Instance.Clamp(moduleID);
        }

        public void UnlockLP(string moduleID)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            LoadPortProvider.Instance.Unclamp(moduleID);
        }

        public void ReadCarrierIdLP(string moduleID)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;

            LoadPortProvider.Instance.ReadCarrierID(moduleID);
        }
    }
}
