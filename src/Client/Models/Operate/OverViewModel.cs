/*
 * Backs an equipment overview screen for two load ports (LP1, LP2), two process modules (PMA,
 * PMB), aligners, cooling stations and the EFEM robot. Most state arrives as auto-properties
 * tagged with Subscription keys, and the computed properties turn those raw values into colors,
 * labels, visibility and button enable flags each time they are read. OnInitialize must run before
 * the job-related properties are read, because it creates the two WaferAssociationInfo objects
 * tied to the LP1 and LP2 module data, and OnActivate reads the configuration that selects the
 * EFEM type and display options. InvokeAfterUpdateProperty copies job name, status and lot onto
 * those association objects and keeps per-wafer sequence names in step with job and cassette
 * state. User commands send named operations through InvokeClient, delegate to LoadPortProvider or
 * WaferAssociationProvider, or edit sequence names over a slot range before CreateJob packages
 * them into a job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using Caliburn.Micro;
using Xceed.Wpf.Toolkit;
using VirgoUI.Client.Dialog;
using VirgoUI.Client.Models.Sys;
using VirgoUI.Client.Models;
using Torrozo.Core.Util;
using Torrozo.Core.Common;
using Torrozo.Sorter.Common;
using VirgoUI.Client.Models.Platform.LoadPort;
using MECF.Framework.Common.Equipment;
using MECF.Framework.Common;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.RecipeCenter;
using VirgoUI.Client.Models.Operate.WaferAssociation;
using Torrozo.Core.Common.DeviceData;
using MECF.Framework.Common.OperationCenter;
using Torrozo.Core.UI.MVVM;
using Bolt.Toolkit.Wpf.Data.Enum;
using OpenSEMI.ClientBase;
using System.Collections.ObjectModel;
using VirgoUI.Client.Models.Recipe;


namespace VirgoUI.Client.Models.Operate
{
    /// <summary>
    /// LP1 and LP2 members mirror each other, as do PMA and PMB, so a change made on one side
    /// usually has to be repeated on the other.
    /// </summary>
    public class OverViewModel : UiViewModelBase
    {
        #region differen product type switch

        /// <summary>
        /// Two-element color buffers for LP1StatusColor and LP2StatusColor. Each read overwrites
        /// the same array, so a caller holding a reference from an earlier read sees it change on
        /// the next read.
        /// </summary>
        private string[] _LP1StatusColor = new string[2];
        private string[] _LP2StatusColor = new string[2];
        /// <summary>
        /// Offline or a Fault state gives Red, IDLE or UNKNOWN gives Transparent, and any other
        /// state gives Green, including a null status while online. Example: online and "IDLE"
        /// gives "Transparent"; offline gives "Red" whatever the state.
        /// </summary>
        public string PMABackground
        {
            get
            {
                if (!PMAIsOnline)
                    return "Red";
                else if (PMAServiceStatus == VirgoCommon.PMState.Fault.ToString())
                    return "Red";
                else if (PMAServiceStatus == VirgoCommon.PMState.IDLE.ToString() || PMAServiceStatus == VirgoCommon.PMState.UNKNOWN.ToString())
                {
                    return "Transparent";
                }
                else
                    return "Green";
            }
        }
        /// <summary>
        /// Same rule as PMABackground, applied to PMB's online flag and FSM state.
        /// </summary>
        public string PMBBackground
        {
            get
            {
                if (!PMBIsOnline)
                    return "Red";
                else if (PMBServiceStatus == VirgoCommon.PMState.Fault.ToString())
                    return "Red";
                else if (PMBServiceStatus == VirgoCommon.PMState.IDLE.ToString() || PMBServiceStatus == VirgoCommon.PMState.UNKNOWN.ToString())
                {
                    return "Transparent";
                }
                else
                    return "Green";
            }
        }
        #endregion differen product type switch

        #region job mode

        /// <summary>
        /// Created in OnInitialize with the LP1 module data. InvokeAfterUpdateProperty keeps its
        /// JobID, JobStatus and LotId in step with the LP1 subscriptions.
        /// </summary>
        private WaferAssociationInfo _lp1WaferAssociation;
        public WaferAssociationInfo LP1WaferAssociation
        {
            get { return _lp1WaferAssociation; }
            set { _lp1WaferAssociation = value; }
        }

        private WaferAssociationInfo _lp2WaferAssociation;
        public WaferAssociationInfo LP2WaferAssociation
        {
            get { return _lp2WaferAssociation; }
            set { _lp2WaferAssociation = value; }
        }

        /// <summary>
        /// Maps an empty job status to "Idle". A null status is passed through as null, and the
        /// color switch then handles it in its default branch. Reading this before OnInitialize has
        /// created LP1WaferAssociation throws NullReferenceException.
        /// </summary>
        public string LP1ProcStatus
        {
            get
            {
                if (LP1WaferAssociation.JobStatus == "")
                {
                    return "Idle";
                }
                else
                    return LP1WaferAssociation.JobStatus;
            }
        }
        public string LP2ProcStatus
        {
            get
            {
                if (LP2WaferAssociation.JobStatus == "")
                {
                    return "Idle";
                }
                else
                    return LP2WaferAssociation.JobStatus;
            }
        }
        public string[] LP1StatusColor
        {
            get
            {
                // Elements 0 and 1 form the color pair for the status. WaitingForStart and Paused
                // share Blue/White, and any status not listed, including null, gets the same
                // Gold/Black pair as Idle.
                switch (LP1ProcStatus)
                {
                    case "Idle":
                        _LP1StatusColor[0] = "Gold";
                        _LP1StatusColor[1] = "Black";
                        break;
                    case "WaitingForStart":
                        _LP1StatusColor[0] = "Blue";
                        _LP1StatusColor[1] = "White";
                        break;
                    case "Executing":
                        _LP1StatusColor[0] = "Cyan";
                        _LP1StatusColor[1] = "Black";
                        break;
                    case "Paused":
                        _LP1StatusColor[0] = "Blue";
                        _LP1StatusColor[1] = "White";
                        break;
                    default:
                        _LP1StatusColor[0] = "Gold";
                        _LP1StatusColor[1] = "Black";
                        break;
                }
                return _LP1StatusColor;
            }
        }
        public string[] LP2StatusColor
        {
            get
            {
                // Same mapping as LP1StatusColor, written into the LP2 buffer.
                switch (LP2ProcStatus)
                {
                    case "Idle":
                        _LP2StatusColor[0] = "Gold";
                        _LP2StatusColor[1] = "Black";
                        break;
                    case "WaitingForStart":
                        _LP2StatusColor[0] = "Blue";
                        _LP2StatusColor[1] = "White";
                        break;
                    case "Executing":
                        _LP2StatusColor[0] = "Cyan";
                        _LP2StatusColor[1] = "Black";
                        break;
                    case "Paused":
                        _LP2StatusColor[0] = "Blue";
                        _LP2StatusColor[1] = "White";
                        break;
                    default:
                        _LP2StatusColor[0] = "Gold";
                        _LP2StatusColor[1] = "Black";
                        break;
                }
                return _LP2StatusColor;
            }
        }

        /// <summary>
        /// Raw load port values under Subscription keys. The Foup1 and Foup2 flags below are
        /// derived from them on every read.
        /// </summary>
        [Subscription("LP1.CassetteState")]
        public LoadportCassetteState LP1CassetteState { get; set; }

        [Subscription("LP1.FoupDoorState")]
        public FoupDoorState LP1DoorState { get; set; }

        [Subscription("LP2.CassetteState")]
        public LoadportCassetteState LP2CassetteState { get; set; }

        [Subscription("LP2.FoupDoorState")]
        public FoupDoorState LP2DoorState { get; set; }

        [Subscription("LP1.IsLoaded")]
        public bool IsLoadedLP1 { get; set; }

        [Subscription("LP2.IsLoaded")]
        public bool IsLoadedLP2 { get; set; }

        [Subscription("EfemRobot.RobotMoveAction")]
        public string EfemRobotMoveAction { get; set; }

        /// <summary>
        /// A FOUP counts as present only when the cassette state is exactly Normal. Any other state
        /// makes Present, Idle and Complete false.
        /// </summary>
        public bool Foup1Present
        {
            get { return LP1CassetteState == LoadportCassetteState.Normal; }
        }
        /// <summary>
        /// Idle is true only when present and neither Busy nor Complete. Busy and Complete are
        /// computed independently of each other and can both be true.
        /// </summary>
        public bool Foup1Idle
        {
            get { return LP1CassetteState == LoadportCassetteState.Normal && !Foup1Busy && !Foup1Complete; }
        }
        public bool Foup1Complete
        {
            get { return LP1JobDone && Foup1Present; }
        }
        /// <summary>
        /// Busy covers the three active job statuses. "Completed", empty, null or any other status
        /// is not busy.
        /// </summary>
        public bool Foup1Busy
        {
            get
            {
                return LP1JobStatus == "WaitingForStart" ||
                       LP1JobStatus == "Executing" ||
                       LP1JobStatus == "Paused";
            }
        }

        /// <summary>
        /// Only the value 1 from the IsWaferProtrude subscription counts as an error. 0 or any
        /// other integer does not.
        /// </summary>
        public bool Foup1Error
        {
            get { return LP1WaferProtrude == 1; }
        }

        /// <summary>
        /// The Foup2 flags follow the same rules as the Foup1 flags, applied to the LP2
        /// subscriptions.
        /// </summary>
        public bool Foup2Present
        {
            get { return LP2CassetteState == LoadportCassetteState.Normal; }
        }

        public bool Foup2Idle
        {
            get { return LP2CassetteState == LoadportCassetteState.Normal && !Foup2Busy && !Foup2Complete; }
        }

        public bool Foup2Complete
        {
            get { return LP2JobDone && Foup2Present; }
        }

        public bool Foup2Busy
        {
            get
            {
                return LP2JobStatus == "WaitingForStart" ||
                       LP2JobStatus == "Executing" ||
                       LP2JobStatus == "Paused";
            }
        }

        public bool Foup2Error
        {
            get { return LP2WaferProtrude == 1; }
        }

        [Subscription("EfemRobot.RobotMoveInfo")]
        public RobotMoveInfo EfemRobotMoveInfo { get; set; }

        [Subscription("LP1.JobDone")]
        public bool LP1JobDone { get; set; }

        [Subscription("LP1.IsWaferProtrude")]
        public int LP1WaferProtrude { get; set; }

        [Subscription("LP2.JobDone")]
        public bool LP2JobDone { get; set; }

        [Subscription("LP2.IsWaferProtrude")]
        public int LP2WaferProtrude { get; set; }

        [Subscription("LP1.WaferSize")]
        public string LP1WaferSize { get; set; }
        /// <summary>
        /// Shows the count for the LP1 wafer size only while a cassette is present, and "--"
        /// otherwise. Example: LP1WaferSize "WS4" with MidWafer 12 gives "12".
        /// </summary>
        public string WaferSizeLP1 { get { return LP1CassetteState == LoadportCassetteState.Normal ? GetWaferSize(LP1WaferSize) : "--"; } }

        [Subscription("LP2.WaferSize")]
        public string LP2WaferSize { get; set; }
        public string WaferSizeLP2 { get { return LP2CassetteState == LoadportCassetteState.Normal ? GetWaferSize(LP2WaferSize) : "--"; } }

        [Subscription("Aligner1.WaferSize")]
        public string Aligner1WaferSize { get; set; }
        /// <summary>
        /// Aligner, cooling, robot and PM sizes go through GetWaferSize with no presence check, so
        /// a null or unrecognised size shows as an empty string.
        /// </summary>
        public string WaferSizeAligner1 { get { return GetWaferSize(Aligner1WaferSize); } }

        [Subscription("Aligner2.WaferSize")]
        public string Aligner2WaferSize { get; set; }
        public string WaferSizeAligner2 { get { return GetWaferSize(Aligner2WaferSize); } }

        [Subscription("Cooling1.WaferSize")]
        public string Cooling1WaferSize { get; set; }
        public string WaferSizeCooling1 { get { return GetWaferSize(Cooling1WaferSize); } }

        [Subscription("Cooling2.WaferSize")]
        public string Cooling2WaferSize { get; set; }
        public string WaferSizeCooling2 { get { return GetWaferSize(Cooling2WaferSize); } }

        [Subscription("EfemRobot.WaferSize1")]
        public string EfemRobotWaferSize1 { get; set; }
        public string WaferSizeEfemRobot1 { get { return GetWaferSize(EfemRobotWaferSize1); } }

        [Subscription("EfemRobot.WaferSize")]
        public string EfemRobotWaferSize { get; set; }
        public string WaferSizeEfemRobot { get { return GetWaferSize(EfemRobotWaferSize); } }

        [Subscription("PMA.WaferSize")]
        public string PMAWaferSize { get; set; }
        public string WaferSizePMA { get { return GetWaferSize(PMAWaferSize); } }

        [Subscription("PMB.WaferSize")]
        public string PMBWaferSize { get; set; }
        public string WaferSizePMB { get { return GetWaferSize(PMBWaferSize); } }

        [Subscription("PMA.IsAutoMode")]
        public bool PMAIsAutoMode { get; set; }

        [Subscription("PMB.IsAutoMode")]
        public bool PMBIsAutoMode { get; set; }

        [Subscription("PMA.IsOnline")]
        public bool PMAIsOnline { get; set; }

        [Subscription("PMB.IsOnline")]
        public bool PMBIsOnline { get; set; }

        /// <summary>
        /// Example: auto mode and online gives "Auto/Online"; manual and offline gives
        /// "Manual/Offline".
        /// </summary>
        public string PMAState
        {
            get
            {
                return (PMAIsAutoMode ? "Auto/" : "Manual/") + (PMAIsOnline ? "Online" : "Offline");
            }
        }
        /// <summary>
        /// Unlike PMAState, this text starts with the module name, e.g. "PMB/Manual/Offline".
        /// </summary>
        public string PMBState
        {
            get
            {
                return "PMB/" + (PMBIsAutoMode ? "Auto/" : "Manual/") + (PMBIsOnline ? "Online" : "Offline");
            }
        }

        /// <summary>
        /// Counts returned by GetWaferSize for the WS3, WS4 and WS6 codes respectively.
        /// </summary>
        [Subscription("EFEM.SmallWafer")]
        public int SmallWafer { get; set; }

        [Subscription("EFEM.MidWafer")]
        public int MidWafer { get; set; }

        [Subscription("EFEM.BigWafer")]
        public int BigWafer { get; set; }

        [Subscription("EFEM.CassetteDoor")]
        public LidState CassetteDoorStatus { get; set; }

        /// <summary>
        /// Uses Hidden rather than Collapsed when the door is not open, so the element keeps its
        /// layout space.
        /// </summary>
        public Visibility CassetteDoorIsOpened
        {
            get { return CassetteDoorStatus == LidState.LidOpen ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// CassetteDoorVisibility and SmartTagVisibility are complements: the first shows only for
        /// FutureEfem, the second for any other EFEM type. _efemType stays FutureEfem until
        /// OnActivate reads the configuration.
        /// </summary>
        public Visibility CassetteDoorVisibility
        {
            get { return _efemType == EfemType.FutureEfem ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility SmartTagVisibility
        {
            get { return _efemType == EfemType.FutureEfem ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// Only the keys of this map are checked, to decide whether a size code is accepted. The
        /// displayed text comes from the switch in GetWaferSize.
        /// </summary>
        public Dictionary<string, string> _waferSizeMap = new Dictionary<string, string>() { { "WS3", "3'" }, { "WS4", "4'" }, { "WS6", "6'" } };
        /// <summary>
        /// Turns a size code into the matching EFEM wafer count as text. Null or any code other
        /// than WS3, WS4 or WS6 gives an empty string. Example: "WS6" with BigWafer 8 returns "8".
        /// </summary>
        private string GetWaferSize(string size)
        {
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
        #endregion

        /// <summary>
        /// Both chamber door states return Unknown on every read and consult no subscription.
        /// </summary>
        public DoorState Chamber1DoorState
        {
            get
            {
                return DoorState.Unknown;
            }
        }

        public DoorState Chamber2DoorState
        {
            get
            {
                return DoorState.Unknown;
            }
        }
        /// <summary>
        /// The Auto and Manual buttons are mutually exclusive: only the button for the mode the
        /// system is not currently in is enabled.
        /// </summary>
        public bool EnableAuto
        {
            get { return !IsAutoMode; }
        }
        public bool EnableManual
        {
            get { return IsAutoMode; }
        }

        /// <summary>
        /// Constant false; no runtime value is consulted.
        /// </summary>
        public bool IsRtInitialized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Mapping is enabled only when the FOUP is present and the single EFEM cassette door
        /// reports LidClose. Both load ports share that one door status.
        /// </summary>
        public bool EnableMapLP1
        {
            get { return Foup1Present && CassetteDoorStatus == LidState.LidClose; }
        }

        public bool EnableMapLP2
        {
            get { return Foup2Present && CassetteDoorStatus == LidState.LidClose; }
        }

        /// <summary>
        /// Job controls on both load ports depend only on system auto mode.
        /// </summary>
        public bool EnableJobLP1
        {
            get { return IsAutoMode; }
        }
        public bool EnableJobLP2
        {
            get { return IsAutoMode; }
        }

        /// <summary>
        /// Load and unload buttons appear only for JetEfem when EFEM.IsOpenCST is false. With the
        /// field defaults (FutureEfem, open cassette) they stay collapsed until OnActivate reads
        /// other values.
        /// </summary>
        public Visibility LoadUnloadVisibility
        {
            get { return _efemType == EfemType.JetEfem && !_openCST ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility MapVisibility
        {
            get { return Visibility.Visible; }
        }

        /// <summary>
        /// Load needs a present FOUP, no local job status and a port that is not already loaded.
        /// Example: present, status null and IsLoaded false gives true; once the port is loaded,
        /// EnableUnloadLP1 can become true instead.
        /// </summary>
        public bool EnableLoadLP1
        {
            get { return Foup1Present && string.IsNullOrEmpty(LP1JobStatus) && !IsLoadedLP1; }
        }

        public bool EnableLoadLP2
        {
            get { return Foup2Present && string.IsNullOrEmpty(LP2JobStatus) && !IsLoadedLP2; }
        }

        /// <summary>
        /// Unload needs a present, loaded FOUP whose job status is empty or exactly "Completed".
        /// Any active status blocks it.
        /// </summary>
        public bool EnableUnloadLP1
        {
            get { return Foup1Present && (string.IsNullOrEmpty(LP1JobStatus) || LP1JobStatus == "Completed") && IsLoadedLP1; }
        }

        public bool EnableUnloadLP2
        {
            get { return Foup2Present && (string.IsNullOrEmpty(LP2JobStatus) || LP2JobStatus == "Completed") && IsLoadedLP2; }
        }

        public Visibility WaferSizeVisibility
        {
            get { return _efemType == EfemType.FutureEfem ? Visibility.Visible : Visibility.Collapsed; }
        }
        /// <summary>
        /// Wafer size shows for FutureEfem. Thickness shows only for JetEfem when
        /// System.WaferThickness.EnableThickness is on, so at most one of the two is visible.
        /// </summary>
        public Visibility ThicknessVisibility
        {
            get { return _efemType == EfemType.JetEfem && _enableThickness ? Visibility.Visible : Visibility.Collapsed; }
        }

        [Subscription("LP1.WaferThicknessType")]
        public string ThicknessLP1 { get; set; }
        /// <summary>
        /// Turns the "Thin" and "Thick" subscription values into the Chinese labels for thin and
        /// thick wafers. Anything else, including null, shows "--".
        /// </summary>
        public string WaferThicknessLP1
        {
            get
            {
                if (ThicknessLP1 == "Thin")
                    return "薄片";
                else if (ThicknessLP1 == "Thick")
                    return "厚片";
                else
                    return "--";
            }
        }
        /// <summary>
        /// The Thin button is disabled when the port is already set to Thin, and both thickness
        /// buttons also need a present FOUP. With a null thickness, both are enabled for a present
        /// FOUP.
        /// </summary>
        public bool EnableThinLP1
        {
            get { return ThicknessLP1 != "Thin" && Foup1Present; }
        }

        public bool EnableThickLP1
        {
            get { return ThicknessLP1 != "Thick" && Foup1Present; }
        }

        [Subscription("LP1.SmartTag")]
        public string _SmartTagLP1 { get; set; }
        /// <summary>
        /// Display form of the raw tag, one field per line; see FormattedSmartTag.
        /// </summary>
        public string SmartTagLP1 { get { return FormattedSmartTag(_SmartTagLP1); } }

        /// <summary>
        /// Splits the tag at each occurrence of three spaces, drops empty pieces, trims each
        /// remaining piece and ends each with CRLF. Example: "A      B" (six spaces) splits into
        /// "A", "", "B", and the result is "A\r\nB\r\n". A tag with no triple space becomes the
        /// trimmed tag plus CRLF, and null or empty gives "".
        /// </summary>
        private string FormattedSmartTag(string tag)
        {
            if (string.IsNullOrEmpty(tag))
                return "";
            else
            {
                var parts = tag.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                string formatted = "";
                foreach (var part in parts)
                {
                    formatted += part.Trim() + "\r\n";
                }
                return formatted;
            }
        }

        [Subscription("LP2.SmartTag")]
        public string _SmartTagLP2 { get; set; }
        public string SmartTagLP2 { get { return FormattedSmartTag(_SmartTagLP2); } }

        [Subscription("LP2.WaferThicknessType")]
        public string ThicknessLP2 { get; set; }
        public string WaferThicknessLP2
        {
            get
            {
                if (ThicknessLP2 == "Thin")
                    return "薄片";
                else if (ThicknessLP2 == "Thick")
                    return "厚片";
                else
                    return "--";
            }
        }
        public bool EnableThinLP2
        {
            get { return ThicknessLP2 != "Thin" && Foup2Present; }
        }

        public bool EnableThickLP2
        {
            get { return ThicknessLP2 != "Thick" && Foup2Present; }
        }

        public bool ButtonControl { get; set; }

        [Subscription("Aligner.Status")]
        public string AlignerStatus { get; set; }

        [Subscription("EFEM.Status")]
        public string EFEMStatus { get; set; }

        [Subscription("LP1.Status")]
        public string LP1Status { get; set; }

        [Subscription("LP2.Status")]
        public string LP2Status { get; set; }
        /// <summary>
        /// Chamber labels read from PMA.ChamberLabel and PMB.ChamberLabel on every activation.
        /// </summary>
        public string PMALabel { get; set; }
        public string PMBLabel { get; set; }


        #region PMA
        /// <summary>
        /// PMABackground compares this against VirgoCommon.PMState names, so the FSM state text
        /// must match those enum names exactly.
        /// </summary>
        [Subscription("PMA.FsmState")]
        public string PMAServiceStatus { get; set; }
        [Subscription("PMA.RecipeName")]
        public string PMARecipeName { get; set; }
        [Subscription("PMA.RecipeProcessTime")]
        public string PMARemainTime { get; set; }
        [Subscription("PMA.StepNo")]
        public int PMAStepNo { get; set; }
        [Subscription("PMA.RecipeStepName")]
        public string PMAStepName { get; set; }
        [Subscription("PMA.ChamberPressure")]
        public double PMAChamberPressure { get; set; }
        [Subscription("PMA.HeaterChamber.Temperature")]
        public double PMATemperature { get; set; }
        [Subscription("PMA.Chiller.CoolantOutletTempFeedback")]
        public double PMAChillerTemperature { get; set; }
        /// <summary>
        /// Reports open only when open feedback is on and close feedback is off. Missing device
        /// data, or both sensors on, reads as not open.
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

        #region PMB
        [Subscription("PMB.FsmState")]
        public string PMBServiceStatus { get; set; }
        [Subscription("PMB.RecipeName")]
        public string PMBRecipeName { get; set; }
        [Subscription("PMB.RecipeProcessTime")]
        public string PMBRemainTime { get; set; }
        [Subscription("PMB.StepNo")]
        public string PMBStepNo { get; set; }
        [Subscription("PMB.RecipeStepName")]
        public string PMBStepName { get; set; }
        [Subscription("PMB.ChamberPressure")]
        public double PMBChamberPressure { get; set; }
        [Subscription("PMB.HeaterChamber.Temperature")]
        public double PMBTemperature { get; set; }
        [Subscription("PMB.Chiller.CoolantOutletTempFeedback")]
        public double PMBChillerTemperature { get; set; }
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
        /// Queries the configuration service on every read and unboxes the result as bool, so the
        /// config value must exist and be boolean. The heater flags below are its negation, so
        /// exactly one of chiller or heater shows for each module.
        /// </summary>
        public bool IsPMAChillerVisibility
        {
            get { return (bool)QueryDataClient.Instance.Service.GetConfig("PMA.Chiller.EnableChiller"); }
        }

        public bool IsPMBChillerVisibility
        {
            get { return (bool)QueryDataClient.Instance.Service.GetConfig("PMB.Chiller.EnableChiller"); }
        }
        public bool IsPMAHeaterVisibility
        {
            get { return !IsPMAChillerVisibility; }
        }
        public bool IsPMBHeaterVisibility
        {
            get { return !IsPMBChillerVisibility; }
        }

        [Subscription("System.IsAutoMode")]
        public bool IsAutoMode { get; set; }

        /// <summary>
        /// These flags use Hidden rather than Collapsed, so the cycle, job and ATM areas keep their
        /// space when not shown.
        /// </summary>
        public Visibility IsCycleInfoVisibility
        {
            get { return _isCycleMode ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// Tests the raw EFEM.EfemType value for 1, the same value OnActivate maps to JetEfem.
        /// </summary>
        public Visibility JobControlVisibility
        {
            get { return _efemtype == 1 ? Visibility.Visible : Visibility.Hidden; }
        }

        public Visibility IsATMInfoVisibility
        {
            get { return _isATMMode ? Visibility.Visible : Visibility.Hidden; }
        }
        [Subscription("Scheduler.LP1CycledWafer")]
        public int LP1CycledWafer { get; set; }

        [Subscription("Scheduler.LP2CycledWafer")]
        public int LP2CycledWafer { get; set; }

        [Subscription("Scheduler.LP1CycledCount")]
        public int LP1CycledCount { get; set; }

        [Subscription("Scheduler.LP2CycledCount")]
        public int LP2CycledCount { get; set; }

        [Subscription("Scheduler.LP1CycleSetPoint")]
        public int LP1CycleSetPoint { get; set; }
        [Subscription("Scheduler.LP2CycleSetPoint")]
        public int LP2CycleSetPoint { get; set; }

        /// <summary>
        /// While cycles remain, shows the cycle in progress counted from one; once the set point is
        /// reached, or when no set point exists, it shows the raw count. Example: set point 5 and
        /// cycled 2 gives "3/5", cycled 5 gives "5/5", and set point 0 with count 0 gives "0/0".
        /// </summary>
        public string LP1CycleCountDisplay
        {
            get
            {
                return (LP1CycleSetPoint > 0 && LP1CycledCount < LP1CycleSetPoint) ?
                    string.Format("{0}/{1}", LP1CycledCount + 1, LP1CycleSetPoint) :
                    string.Format("{0}/{1}", LP1CycledCount, LP1CycleSetPoint);
            }
        }

        /// <summary>
        /// Same display rule as LP1CycleCountDisplay, for LP2.
        /// </summary>
        public string LP2CycleCountDisplay
        {
            get
            {
                return (LP2CycleSetPoint > 0 && LP2CycledCount < LP2CycleSetPoint) ?
                    string.Format("{0}/{1}", LP2CycledCount + 1, LP2CycleSetPoint) :
                    string.Format("{0}/{1}", LP2CycledCount, LP2CycleSetPoint);
            }
        }

        /// <summary>
        /// While the LP1 job is Executing, InvokeAfterUpdateProperty indexes this by wafer SlotID,
        /// so it must hold an entry for every slot ID in the LP1 wafer list.
        /// </summary>
        [Subscription("LP1.CurrentRecipeList")]
        public List<string> LP1CurrentRecipeList { get; set; }

        [Subscription("LP1.LocalJobName")]
        public string LP1JobName { get; set; }

        /// <summary>
        /// Compared against "WaitingForStart", "Executing", "Paused" and "Completed" throughout.
        /// Null or empty means no local job.
        /// </summary>
        [Subscription("LP1.LocalJobStatus")]
        public string LP1JobStatus { get; set; }

        [Subscription("LP1.JobLotName")]
        public string LP1JobLotName { get; set; }

        [Subscription("LP2.CurrentRecipeList")]
        public List<string> LP2CurrentRecipeList { get; set; }

        [Subscription("LP2.LocalJobName")]
        public string LP2JobName { get; set; }

        [Subscription("LP2.LocalJobStatus")]
        public string LP2JobStatus { get; set; }

        [Subscription("LP2.JobLotName")]
        public string LP2JobLotName { get; set; }



        /// <summary>
        /// Filled from configuration in OnActivate; these defaults apply until the first
        /// activation.
        /// </summary>
        public bool _isCycleMode = false;
        public bool _isATMMode = false;
        public int _efemtype = 0;

        /// <summary>
        /// Pause-all is offered when at least one load port's job is Executing. Paused or
        /// WaitingForStart alone do not enable it.
        /// </summary>
        public bool IsPauseAllEnable => (LP1JobStatus == "Executing" || LP2JobStatus == "Executing");


        /// <summary>
        /// Only sets the title. The wafer association objects are created later, in OnInitialize.
        /// </summary>
        public OverViewModel()
        {
            DisplayName = "OverView";
        }

        /// <summary>
        /// One trigger per load port, fed in InvokeAfterUpdateProperty with whether that port's job
        /// name is empty. Its Q output gates the clearing of per-wafer sequence names and lot text.
        /// </summary>
        R_TRIG _lp1JobFinished = new R_TRIG();
        R_TRIG _lp2JobFinished = new R_TRIG();
        /// <summary>
        /// Defaults used until OnActivate reads EFEM.EfemType, EFEM.IsOpenCST and
        /// System.WaferThickness.EnableThickness.
        /// </summary>
        private EfemType _efemType = EfemType.FutureEfem;
        private bool _openCST = true;
        private bool _enableThickness = true;
        /// <summary>
        /// InitModules is called before the "LP1" and "LP2" entries of ModuleManager.ModuleInfos
        /// are looked up. Each association object gets that port's module data, whose wafer list
        /// the sequence editing and job creation below read and write.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            InitModules();
            LP1WaferAssociation = new WaferAssociationInfo();
            LP1WaferAssociation.ModuleData = ModuleManager.ModuleInfos["LP1"];
            LP2WaferAssociation = new WaferAssociationInfo();
            LP2WaferAssociation.ModuleData = ModuleManager.ModuleInfos["LP2"];
        }

        /// <summary>
        /// Reads configuration each time the view activates, so configuration changes take effect
        /// on the next activation. EFEM.EfemType is kept raw in _efemtype and also mapped to
        /// JetEfem when it is 1, or FutureEfem for any other value. Each cast assumes the config
        /// value has the matching type.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            _isCycleMode = (bool)QueryDataClient.Instance.Service.GetConfig("System.IsCycleMode");
            _isATMMode = (bool)QueryDataClient.Instance.Service.GetConfig("System.IsATMMode");
            _efemtype = (int)QueryDataClient.Instance.Service.GetConfig("EFEM.EfemType");
            PMALabel = (string)QueryDataClient.Instance.Service.GetConfig("PMA.ChamberLabel");
            PMBLabel = (string)QueryDataClient.Instance.Service.GetConfig("PMB.ChamberLabel");
            _efemType = (int)QueryDataClient.Instance.Service.GetConfig("EFEM.EfemType") == 1 ? EfemType.JetEfem : EfemType.FutureEfem;
            _openCST = (bool)QueryDataClient.Instance.Service.GetConfig("EFEM.IsOpenCST");
            _enableThickness = (bool)QueryDataClient.Instance.Service.GetConfig("System.WaferThickness.EnableThickness");
        }

        /// <summary>
        /// Starts the system automatic run. The Start(string) overload further down acts on a
        /// single job instead.
        /// </summary>
        public void Start()
        {
            InvokeClient.Instance.Service.DoOperation("System.StartAutoRun");
        }

        public void Stop()
        {

        }

        /// <summary>
        /// Pushes the current subscribed values into shared objects; the data argument itself is
        /// not read. Each PM temperature comes from the chiller feedback when that module's chiller
        /// is enabled in configuration, and from the heater reading otherwise, with the
        /// configuration queried afresh on each call.
        /// </summary>
        protected override void InvokeAfterUpdateProperty(Dictionary<string, object> data)
        {
            ContextMenuManager.Instance.IsAutoMode = IsAutoMode;
            ModuleTemperature["PMA"] = (bool)QueryDataClient.Instance.Service.GetConfig("PMA.Chiller.EnableChiller") ? (float)PMAChillerTemperature : (float)PMATemperature;
            ModuleTemperature["PMB"] = (bool)QueryDataClient.Instance.Service.GetConfig("PMB.Chiller.EnableChiller") ? (float)PMBChillerTemperature : (float)PMBTemperature;

            // Job ID and status are copied before the trigger and Executing checks below, so
            // LP1ProcStatus and the status colors reflect the latest status.
            LP1WaferAssociation.JobID = LP1JobName;
            LP1WaferAssociation.JobStatus = LP1JobStatus;

            LP2WaferAssociation.JobID = LP2JobName;
            LP2WaferAssociation.JobStatus = LP2JobStatus;

            LP1WaferAssociation.JobID = LP1JobName;
            LP1WaferAssociation.JobStatus = LP1JobStatus;
            // The lot ID is taken from the subscription only while a job name exists, so a lot ID
            // the user typed is not overwritten while no job is named.
            if (!string.IsNullOrEmpty(LP1JobName))
                LP1WaferAssociation.LotId = LP1JobLotName;

            LP2WaferAssociation.JobID = LP2JobName;
            LP2WaferAssociation.JobStatus = LP2JobStatus;
            if (!string.IsNullOrEmpty(LP2JobName))
                LP2WaferAssociation.LotId = LP2JobLotName;

            // CLK is true while LP1 has no job name. When Q is set, the block clears the sequence
            // name on every LP1 wafer, along with the lot and sequence text on the association.
            _lp1JobFinished.CLK = string.IsNullOrEmpty(LP1JobName);
            if (_lp1JobFinished.Q)
            {
                //清空Local
                var lp1 = LP1WaferAssociation.ModuleData.WaferManager.Wafers;
                for (int i = 0; i < lp1.Count; i++)
                {
                    lp1[i].SequenceName = "";
                }
                LP1WaferAssociation.LotId = "";
                LP1WaferAssociation.SequenceName = "";
            }

            _lp2JobFinished.CLK = string.IsNullOrEmpty(LP2JobName);
            if (_lp2JobFinished.Q)
            {
                //清空Local
                var lp2 = LP2WaferAssociation.ModuleData.WaferManager.Wafers;
                for (int i = 0; i < lp2.Count; i++)
                {
                    lp2[i].SequenceName = "";
                }
                LP2WaferAssociation.LotId = "";
                LP2WaferAssociation.SequenceName = "";
            }

            // While the job is Executing, each wafer's sequence name is replaced on every update
            // by the recipe at index SlotID of LP1CurrentRecipeList. Example: a wafer with SlotID
            // 3 gets LP1CurrentRecipeList[3].
            if (!string.IsNullOrEmpty(LP1JobStatus) && LP1JobStatus == "Executing")
            {
                var lp1TmpWafers = LP1WaferAssociation.ModuleData.WaferManager.Wafers;
                for (int i = 0; i < lp1TmpWafers.Count; i++)
                {
                    lp1TmpWafers[i].SequenceName = LP1CurrentRecipeList[lp1TmpWafers[i].SlotID];
                }
            }

            if (!string.IsNullOrEmpty(LP2JobStatus) && LP2JobStatus == "Executing")
            {
                var lp2TmpWafers = LP2WaferAssociation.ModuleData.WaferManager.Wafers;
                for (int i = 0; i < lp2TmpWafers.Count; i++)
                {
                    lp2TmpWafers[i].SequenceName = LP2CurrentRecipeList[lp2TmpWafers[i].SlotID];
                }
            }

            // Runs after the Executing assignment, so a cassette that is not Normal always ends
            // with blank sequence names on every wafer, whatever the job status.
            if (LP1CassetteState != LoadportCassetteState.Normal)
            {
                foreach (var item in LP1WaferAssociation.ModuleData.WaferManager.Wafers)
                {
                    item.SequenceName = "";
                }
            }

            if (LP2CassetteState != LoadportCassetteState.Normal)
            {
                foreach (var item in LP2WaferAssociation.ModuleData.WaferManager.Wafers)
                {
                    item.SequenceName = "";
                }
            }

            // Hands the job-done flags to FOUPA and FOUPB.
            FOUPA.IsJobDone = LP1JobDone;
            FOUPB.IsJobDone = LP2JobDone;
        }

        /// <summary>
        /// Thickness, map and unload commands pass the module ID to LoadPortProvider unchanged,
        /// with no local checks.
        /// </summary>
        public void SetThick(string moduleID)
        {
            LoadPortProvider.Instance.SetThick(moduleID);
        }

        public void SetThin(string moduleID)
        {
            LoadPortProvider.Instance.SetThin(moduleID);
        }


        public void MapLP(string moduleID)
        {
            LoadPortProvider.Instance.MapLP(moduleID);
        }

        /// <summary>
        /// With thickness enabled, the user must first pick a thickness. Cancelling the dialog
        /// returns without loading, "Thick" or "Thin" sets that thickness before the load, and any
        /// other result loads without setting one. With thickness disabled, the load is sent
        /// directly.
        /// </summary>
        public void LoadLP(string moduleID)
        {
            if (_enableThickness)
            {
                WindowManager wm = new WindowManager();
                var dlg = new ThicknessDialogViewModel();
                if (wm.ShowDialogWithNoStyle(dlg).Value)
                {
                    var thicknessType = dlg.DialogResult;
                    if (thicknessType == "Thick")
                        SetThick(moduleID);
                    if (thicknessType == "Thin")
                        SetThin(moduleID);
                }
                else
                {
                    return;
                }
            }
            LoadPortProvider.Instance.LoadLP(moduleID);
        }

        public void UnloadLP(string moduleID)
        {
            LoadPortProvider.Instance.UnloadLP(moduleID);
        }

        /// <summary>
        /// HomeAll, Abort, Auto and Manual send named system operations with no local checks; the
        /// enable flags above decide when the view offers them.
        /// </summary>
        public void HomeAll()
        {
            InvokeClient.Instance.Service.DoOperation("System.HomeAll");
        }

        /// <summary>
        /// Asks whether the wafers need cooling. Only a confirmed dialog sends
        /// System.ReturnAllWafer, with the pass-cooling flag and cooling time taken from the dialog
        /// result; on cancel nothing is sent.
        /// </summary>
        public void ReturnAllWafer()
        {
            WindowManager wm = new WindowManager();

            bool passCooling = false;
            int cooling = 0;
            WaferTransferDialogViewModel waferTransferDlg = new WaferTransferDialogViewModel("Would the wafer need cooling?", false, true, "");
            if (wm.ShowDialogWithNoStyle(waferTransferDlg).Value)
            {
                WaferTransferCondition condition = waferTransferDlg.DialogResult;
                passCooling = condition.IsPassCooling;
                cooling = condition.CoolingTime;
                InvokeClient.Instance.Service.DoOperation("System.ReturnAllWafer", passCooling, cooling);
            }
        }

        /// <summary>
        /// Pauses each load port's job whose ID is non-empty. The IDs come from the association
        /// objects, which InvokeAfterUpdateProperty fills from the job-name subscriptions.
        /// </summary>
        public void PauseAllJob()
        {
            if (!string.IsNullOrEmpty(LP1WaferAssociation.JobID))
                WaferAssociationProvider.Instance.Pause(LP1WaferAssociation.JobID);
            if (!string.IsNullOrEmpty(LP2WaferAssociation.JobID))

                WaferAssociationProvider.Instance.Pause(LP2WaferAssociation.JobID);
        }

        public void Abort()
        {
            InvokeClient.Instance.Service.DoOperation("System.Abort");
        }

        public void Auto()
        {
            InvokeClient.Instance.Service.DoOperation("System.SetAutoMode");
        }

        public void Manual()
        {
            InvokeClient.Instance.Service.DoOperation("System.SetManualMode");
        }

        /// <summary>
        /// Shows the sequence names from RecipeClient as a file tree and, on confirm, stores the
        /// choice on info only. Wafers receive it later through SetSlot, SetAll or SetSequence.
        /// </summary>
        public void SelectSequence(WaferAssociationInfo info)
        {
            var vm = new SequenceDialogViewModel();
            vm.DisplayName = "Select Sequence";
            vm.Files = new ObservableCollection<FileNode>(RecipeSequenceTreeBuilder.GetFiles(RecipeClient.Instance.Service.GetSequenceNameList()));
            WindowManager wm = new WindowManager();
            if (wm.ShowDialog(vm).Value)
            {
                info.SequenceName = vm.DialogResult;
            }
        }

        /// <summary>
        /// After InputSlotCheck accepts the range, assigns info.SequenceName to every occupied slot
        /// from SlotFrom to SlotTo; empty slots in the range are cleared.
        /// </summary>
        public void SetSlot(WaferAssociationInfo info)
        {
            if (InputSlotCheck(info.SlotFrom, info.SlotTo))
                AssociateSequence(info, true);
        }

        /// <summary>
        /// After InputSlotCheck accepts the range, clears the sequence name on every slot in it.
        /// </summary>
        public void SkipSlot(WaferAssociationInfo info)
        {
            if (InputSlotCheck(info.SlotFrom, info.SlotTo))
                AssociateSequence(info, false);
        }

        /// <summary>
        /// Overwrites the range on info with 1 to 25 and assigns the sequence to every occupied
        /// slot. The range on info stays 1 to 25 afterwards.
        /// </summary>
        public void SetAll(WaferAssociationInfo info)
        {
            info.SlotFrom = 1;
            info.SlotTo = 25;
            AssociateSequence(info, true);
        }

        /// <summary>
        /// Overwrites the range on info with 1 to 25 and clears the sequence name on every slot.
        /// </summary>
        public void DeselectAll(WaferAssociationInfo info)
        {
            info.SlotFrom = 1;
            info.SlotTo = 25;
            AssociateSequence(info, false);
        }

        /// <summary>
        /// slotIndex is one-based and becomes the zero-based slot that AssociateSequence expects.
        /// The assign flag is true when seqName is null or empty, so an empty name writes
        /// info.SequenceName to the slot if it holds a wafer, while a non-empty name clears it;
        /// seqName itself is never written.
        /// </summary>
        public void SetSequence(WaferAssociationInfo info, int slotIndex, string seqName)
        {
            bool isEmpty = string.IsNullOrEmpty(seqName);
            AssociateSequence(info, isEmpty, slotIndex - 1);
        }

        /// <summary>
        /// Accepts only 1 &lt;= from &lt;= to &lt;= 25. Example: 3 and 10 pass; 10 and 3 fail the
        /// order check; 0 and 5, or 5 and 26, fail the range check. Each failure shows an info box
        /// and returns false.
        /// </summary>
        private bool InputSlotCheck(int from, int to)
        {
            if (from > to)
            {
                DialogBox.ShowInfo("This index of from slot should be large than the index of to slot.");
                return false;
            }

            if (from < 1 || to > 25)
            {
                DialogBox.ShowInfo("This input value for from should be between 1 and 25.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps zero-based slot i to list index Count - i - 1, counting from the end of the wafer
        /// list. Example with 25 wafers: slot 1 (i = 0) is index 24 and slot 25 (i = 24) is index
        /// 0. With slot at -1 it walks the inclusive one-based range SlotFrom..SlotTo on info;
        /// otherwise it touches only that one slot. Assigning writes info.SequenceName only where a
        /// wafer is present, and every other touched index gets an empty name.
        /// </summary>
        private void AssociateSequence(WaferAssociationInfo info, bool assign, int slot = -1)
        {
            var wafers = info.ModuleData.WaferManager.Wafers;
            if (slot >= 0)
            {
                var index = wafers.Count - slot - 1;
                if (index < wafers.Count)
                {
                    if (assign && HasWaferOnSlot(wafers, index))
                        wafers[index].SequenceName = info.SequenceName;
                    else
                        wafers[index].SequenceName = string.Empty;
                }
            }
            else
            {
                for (int i = info.SlotFrom - 1; i < info.SlotTo; i++)
                {
                    var index = wafers.Count - i - 1;
                    if (index < wafers.Count)
                    {
                        if (assign && HasWaferOnSlot(wafers, index))
                            wafers[index].SequenceName = info.SequenceName;
                        else
                            wafers[index].SequenceName = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// A WaferStatus of 0 means the slot is empty; any other value counts as a wafer.
        /// </summary>
        private bool HasWaferOnSlot(List<OpenSEMI.ClientBase.WaferInfo> wafers, int index)
        {
            if (wafers[index].WaferStatus == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Counts wafers with non-zero status in the LP1 module's list, reading straight from
        /// ModuleManager on each access.
        /// </summary>
        public int LP1WaferCount
        {
            get
            {
                int count = 0;
                foreach (var wafer in ModuleManager.ModuleInfos["LP1"].WaferManager.Wafers)
                {
                    if (wafer.WaferStatus != 0)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Label text: the Chinese caption for wafer count, followed by LP1WaferCount.
        /// </summary>
        public string LP1WaferCountInfo
        {
            get
            {
                return string.Format("Wafer数量：{0}", LP1WaferCount);
            }
        }

        public int LP2WaferCount
        {
            get
            {
                int count = 0;
                foreach (var wafer in ModuleManager.ModuleInfos["LP2"].WaferManager.Wafers)
                {
                    if (wafer.WaferStatus != 0)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public string LP2WaferCountInfo
        {
            get
            {
                return string.Format("Wafer数量：{0}", LP2WaferCount);
            }
        }

        /// <summary>
        /// Shows a warning and returns false when the job ID is null or empty.
        /// </summary>
        private bool JobCheck(string jobID)
        {
            if (string.IsNullOrEmpty(jobID))
            {
                DialogBox.ShowWarning("Please create job first.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the per-slot sequence list by inserting each wafer's name at the front, which
        /// reverses the list order so element 0 belongs to slot 1 under the mapping in
        /// AssociateSequence. The job ID is the trimmed lot ID or, when that is blank, "CJ_Local_"
        /// plus the module ID, e.g. "CJ_Local_LP1". It is written back to info and marked saved
        /// before the job is requested. LotId must not be null, since Trim is called on it.
        /// </summary>
        public void CreateJob(WaferAssociationInfo info)
        {
            List<string> slotSequence = new List<string>();
            info.ModuleData.WaferManager.Wafers.ForEach(key => slotSequence.Insert(0, key.SequenceName));

            string jobID = info.LotId.Trim();
            if (string.IsNullOrEmpty(jobID))
                jobID = "CJ_Local_" + info.ModuleData.ModuleID;

            info.LotId = jobID;
            info.LotIdSaved = true;
            WaferAssociationProvider.Instance.CreateJob(jobID, info.ModuleData.ModuleID, slotSequence, true);
        }

        /// <summary>
        /// Each job command first checks for a non-empty ID with JobCheck, which warns the user and
        /// skips the call otherwise.
        /// </summary>
        public void AbortJob(string jobID)
        {
            if (JobCheck(jobID))
                WaferAssociationProvider.Instance.AbortJob(jobID);
        }

        public void Start(string jobID)
        {
            if (JobCheck(jobID))
                WaferAssociationProvider.Instance.Start(jobID);
        }

        public void Pause(string jobID)
        {
            if (JobCheck(jobID))
                WaferAssociationProvider.Instance.Pause(jobID);
        }

        public void Resume(string jobID)
        {
            if (JobCheck(jobID))
                WaferAssociationProvider.Instance.Resume(jobID);
        }

        public void Stop(string jobID)
        {
            if (JobCheck(jobID))
                WaferAssociationProvider.Instance.Stop(jobID);
        }
    }
}
