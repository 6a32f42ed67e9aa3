/*
 * Main window view model for an equipment client: it signs users in and out, keeps a bounded event
 * log with a separate list of critical entries, colours status indicators from subscribed values,
 * and routes menu clicks to lazily created page view models. Events from `EventClient` flow
 * through `Instance_OnEvent`, which logs them or pops dialogs on the UI thread. A job-complete
 * event fills one of two slots in a single shared `LotCompleteDialogViewModel`, and later property
 * updates close those slots when a cassette is removed. `OnTimer` compares system idle time with
 * the current role's limit and calls `Logoff` when it is passed. The user mode in `BaseApp` links
 * `OnLogoutCommand` and `CanClose`: the window only closes once the mode has left `Normal`.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Torrozo.Core.Account;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Core.WCF;
using Caliburn.Micro;
using MECF.Framework.Common.Account.Extends;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.Equipment;
using MECF.Framework.Common.OperationCenter;
using MECF.Framework.UI.Client.ClientBase.ClientInstance;
using MECF.Framework.UI.Core.Accounts;
using OpenSEMI.ClientBase;
using OpenSEMI.ClientBase.Command;
using OpenSEMI.ClientBase.Utility;
using OpenSEMI.Core.Msg;
using OpenSEMI.Ctrlib.CtrlLib;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using VirgoUI.Client.Models.History.ProcessHistory;
using VirgoUI.Client.Models.Operate.WaferAssociation;
using VirgoUI.Client.Models.PMs;

namespace VirgoUI.Client
{
    /// <summary>
    /// Acts as the application's view-model switcher and as the conductor whose active item is the
    /// page picked from the menu.
    /// </summary>
    public class MainViewModel : TimeredMainViewModel
    {
        /// <summary>
        /// Win32 call that fills the struct with the tick count of the most recent keyboard or
        /// mouse input in the session; it returns false on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetLastInputInfo")]
        internal static extern bool GetLastInputInfo(ref LASTINPUTINFO plii); //最后输入,获得系统的上次登录后无动作等待时间的方法 
        /// <summary>
        /// Layout must match the Win32 `LASTINPUTINFO` structure: two 32-bit unsigned fields in
        /// this order.
        /// </summary>
        internal struct LASTINPUTINFO
        {
            //os.x的结构体变量声明,此类结构体按OS来定义, 包含了 
            // size = 结构体变量长度 
            // time = 上次登录后等待时间 
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;
            /// <summary>
            /// Set by the call to the `Environment.TickCount` value at the last input, in
            /// milliseconds.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int dwTime;
        }

        /// <summary>
        /// Copied from the role at login and refreshed on every timer pass; auto logoff happens
        /// only while this is true.
        /// </summary>
        public bool IsAutoLogout { get; set; }
        /// <summary>
        /// Idle limit in minutes; `OnTimer` multiplies it by 60 to compare with the seconds from
        /// `GetLastInputTime`.
        /// </summary>
        public int LogoutTime { get; set; }

        /// <summary>
        /// Returns whole seconds since the last user input, or 0 if the Win32 call fails or the
        /// difference is not positive.
        /// </summary>
        public static int GetLastInputTime()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            // Win32 requires `cbSize` to hold the structure size before the call, or the call
            // fails.
            vLastInputInfo.cbSize = Marshal.SizeOf(vLastInputInfo);
            vLastInputInfo.dwTime = 0;
            int nReturn = 0;

            if (GetLastInputInfo(ref vLastInputInfo))
            {
                //获取到了最后输入 
                nReturn = Environment.TickCount - vLastInputInfo.dwTime;
            }
            // Integer division truncates: TickCount 125000 and dwTime 5000 give 120000 ms,
            // returned as 120; a 999 ms gap returns 0.
            return nReturn > 0 ? (nReturn / 1000) : 0;//换算为间隔的时间，单位为秒
        }
        /// <summary>
        /// Holds only entries of level Critical, added by `LogEvent`. It is emptied by `Reset` and
        /// never trimmed.
        /// </summary>
        public ObservableCollection<EventItem> WarnEventLogList { get; set; }
        /// <summary>
        /// Rolling log of every Log-type event, trimmed in `LogEvent`.
        /// </summary>
        public ObservableCollection<EventItem> EventLogList { get; set; }
        /// <summary>
        /// Re-read from configuration on every job-complete event, so a setting change takes effect
        /// without a restart.
        /// </summary>
        private bool _enablePopJobCompleteDialog = true;
        /// <summary>
        /// One dialog instance serves both LP1 and LP2. Its `IsDisplayed` flag stops a second modal
        /// copy from opening while the first is still shown.
        /// </summary>
        private LotCompleteDialogViewModel _lotCompleteDialog = new LotCompleteDialogViewModel();
        /// <summary>
        /// These two visibilities are plain auto-properties, so the Show methods raise change
        /// notifications themselves.
        /// </summary>
        public Visibility AllEventsVisibility { get; set; }
        public Visibility WarnEventsVisibility { get; set; }

        /// <summary>
        /// Set in `LogEvent` without a change notification.
        /// </summary>
        public bool IsAlarmListOpen { get; set; }

        /// <summary>
        /// The attribute names the data key whose value fills this property.
        /// </summary>
        [Torrozo.Core.Util.Subscription("Rt.Status")]
        public string RtStatus { get; set; }

        /// <summary>
        /// Read-only property derived from `RtStatus`, so the view must be notified when `RtStatus`
        /// changes to see a new colour.
        /// </summary>
        public string RtStatusBackground
        {
            get { return GetUnitStatusBackground(RtStatus); }
        }

        [Torrozo.Core.Util.Subscription("EFEM.FsmState")]
        public string EfemStatus { get; set; }

        public string EfemStatusBackground
        {
            get { return GetUnitStatusBackground(EfemStatus); }
        }

        /// <summary>
        /// Yields the raw communication status text, or an empty string when it is null.
        /// </summary>
        public string HostStatusBackground
        {
            get
            {
                return HostCommunicationStatus ?? "";
            }
        }

        [Torrozo.Core.Util.Subscription("System.ControlStatus")]
        public string HostControlStatus { get; set; }

        /// <summary>
        /// Maps the control state to a colour name. Any state not listed, including null, falls to
        /// the default Yellow, the same as "Unknown".
        /// </summary>
        public string HostControlStatusBackground
        {
            get
            {
                switch (HostControlStatus)
                {
                    case "Unknown":
                        return "Yellow";
                    case "EquipmentOffline":
                    case "AttemptOnline":
                    case "HostOffline":
                        return "Transparent";
                    case "OnlineLocal":
                    case "OnlineRemote":
                        return "LawnGreen";
                }
                return "Yellow";
            }
        }

        [Torrozo.Core.Util.Subscription("System.CommunicationStatus")]
        public string HostCommunicationStatus { get; set; }

        /// <summary>
        /// Maps the communication state to a colour. Null and unlisted values fall through the
        /// switch to Yellow, the same as "Disabled".
        /// </summary>
        public string HostCommunicationStatusBackground
        {
            get
            {
                switch (HostCommunicationStatus)
                {
                    case "Disabled":
                        return "Yellow";
                    case "Enabled":
                    case "EnabledNotCommunicating":
                    case "WaitCRA":
                    case "WaitDelay":
                    case "WaitCRFromHost":
                        return "Transparent";
                    case "EnabledCommunicating":
                        return "LawnGreen";
                }
                return "Yellow";
            }
        }

        /// <summary>
        /// This property and `IsDisableFAEnable` are exact opposites, so exactly one of the enable
        /// and disable commands is available at any time. A null status counts as not "Disabled".
        /// </summary>
        public bool IsEnableFAEnable
        {
            get
            {
                return HostCommunicationStatus == "Disabled";
            }
        }

        public bool IsDisableFAEnable
        {
            get
            {
                return HostCommunicationStatus != "Disabled";
            }
        }

        /// <summary>
        /// The PMA and PMB pairs mirror `RtStatus`: a subscribed state string and a background
        /// derived from it.
        /// </summary>
        [Torrozo.Core.Util.Subscription("PMA.FsmState")]
        public string PMAStatus { get; set; }

        public string PMAStatusBackground
        {
            get { return GetUnitStatusBackground(PMAStatus); }
        }

        [Torrozo.Core.Util.Subscription("PMB.FsmState")]
        public string PMBStatus { get; set; }

        public string PMBStatusBackground
        {
            get { return GetUnitStatusBackground(PMBStatus); }
        }

        /// <summary>
        /// Read in `InvokeAfterUpdateProperty`; a value of 0 there clears and hides the LP1 slot of
        /// an open lot-complete dialog.
        /// </summary>
        [Torrozo.Core.Util.Subscription("LP1.CassettePresent")]
        public int LP1Present { get; set; }

        [Torrozo.Core.Util.Subscription("LP2.CassettePresent")]
        public int LP2Present { get; set; }

        [Torrozo.Core.Util.Subscription("PMA.IsOnline")]
        public bool PMAIsOnline { get; set; }

        /// <summary>
        /// Text colour for the PMA header: LimeGreen while online, White otherwise.
        /// </summary>
        public string PMA_TopFrame_TextColor
        {
            get
            {
                return PMAIsOnline ? "LimeGreen" : "White";
            }
        }

        [Torrozo.Core.Util.Subscription("PMB.IsOnline")]
        public bool PMBIsOnline { get; set; }

        public string PMB_TopFrame_TextColor
        {
            get
            {
                return PMBIsOnline ? "LimeGreen" : "White";
            }
        }

        [Torrozo.Core.Util.Subscription("System.SignalTower.DeviceData")]
        public AITSignalTowerData SignalTowerData { get; set; }

        #region 显示登录信息
        /// <summary>
        /// The login display properties raise change notifications by name, so the view refreshes
        /// when `Login` sets them.
        /// </summary>
        private string _lastLoginName;
        public string LastLoginName
        {
            get { return _lastLoginName; }
            set
            {
                _lastLoginName = value;
                NotifyOfPropertyChange("LastLoginName");
            }
        }

        private string _loginName;
        public string LoginName
        {
            get { return _loginName; }
            set
            {
                _loginName = value;
                NotifyOfPropertyChange("LoginName");
            }
        }

        private string _roleName;
        public string RoleName
        {
            get { return _roleName; }
            set
            {
                _roleName = value;
                NotifyOfPropertyChange("RoleName");
            }
        }

        #endregion

        /// <summary>
        /// Created for each shutdown request and started with `BeginInvoke`. It is kept in a field
        /// so `ShutdownCallBack` can call `EndInvoke` on the same delegate.
        /// </summary>
        private ShutDownSysncThread ShutdownThread = null;
        /// <summary>
        /// Progress window shown during shutdown and closed by `ShutdownCallBack` once
        /// `ShutdownExecute` finishes.
        /// </summary>
        private ShutdownViewModel ShutdownWindow = null;

        /// <summary>
        /// Backing field for `IsLogin`. The view binds to that property to switch between the login
        /// panel and the main screen.
        /// </summary>
        private bool _IsLogin = false;


        /// <summary>
        /// Sets up the application singleton, registers this object as its view-model switcher,
        /// loads the roles for the login list and starts listening for events.
        /// </summary>
        public MainViewModel()
        {
            BaseApp.Instance.Initialize(false);
            (BaseApp.Instance as ClientApp).ViewModelSwitcher = this;
            _models = new Dictionary<Type, BaseModel>();
            Roles = RoleAccountProvider.Instance.GetRoles();

            EventLogList = new ObservableCollection<EventItem>();
            // Both handlers are attached before `Start`, so events raised once the client starts
            // reach this object.
            Singleton<EventClient>.Instance.OnEvent += Instance_OnEvent;
            Singleton<EventClient>.Instance.OnDisconnectedWithRT += Instance_OnDisconnectedWithRT;
            Singleton<EventClient>.Instance.Start();

            WarnEventLogList = new ObservableCollection<EventItem>();
            SoftwareVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The cast to bool assumes the configuration value is boolean.
            _enablePopJobCompleteDialog = (bool)Singleton<QueryDataClient>.Instance.Service.GetConfig("System.DisplayPopDialogWhenJobComplete");
        }

        /// <summary>
        /// Raised when the event connection drops. The blocking message box holds exit until the
        /// user presses OK, then the process ends with code 0.
        /// </summary>
        private void Instance_OnDisconnectedWithRT()
        {
            MessageBox.Show("Disconnected with RT, UI will exit", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            Environment.Exit(0);
        }
        /// <summary>
        /// Shows the critical-only list and hides the full list. `ShowAllEvents` does the reverse.
        /// </summary>
        public void ShowAlarmEvents()
        {
            AllEventsVisibility = Visibility.Hidden;
            WarnEventsVisibility = Visibility.Visible;
            NotifyOfPropertyChange("AllEventsVisibility");
            NotifyOfPropertyChange("WarnEventsVisibility");
        }

        public void ShowAllEvents()
        {
            AllEventsVisibility = Visibility.Visible;
            WarnEventsVisibility = Visibility.Hidden;
            NotifyOfPropertyChange("AllEventsVisibility");
            NotifyOfPropertyChange("WarnEventsVisibility");
        }

        /// <summary>
        /// Only Log and Message events are acted on. Alarm and ADC events and all other types are
        /// ignored here.
        /// </summary>
        private void Instance_OnEvent(EventItem obj)
        {
            switch (obj.Type)
            {
                case EventType.Log:
                    LogEvent(obj);
                    break;
                case EventType.Message:
                    PopDialog(obj);
                    break;
                case EventType.AdcEvent:
                    break;
                case EventType.AlarmOccurred:
                    break;
                case EventType.AlarmCleared:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// `Dispatcher.Invoke` is synchronous, so the calling event thread waits until the box is
        /// closed. Critical opens an error box, Fatal a warning box and Info an info box. Complete
        /// goes to `ShowLotComplete`, and any other level shows nothing.
        /// </summary>
        private void PopDialog(EventItem item)
        {
            Application.Current.Dispatcher.Invoke(() =>
                {
                    switch (item.Level)
                    {
                        case EventLevel.Critical:
                            MessageBoxEx.ShowError(item.Description, item.Explaination);
                            break;
                        case EventLevel.Fatal:
                            MessageBoxEx.ShowWarning(item.Description, item.Explaination);
                            break;
                        case EventLevel.Info:
                            MessageBoxEx.ShowInfo(item.Description, item.Explaination);
                            break;
                        case EventLevel.Complete:
                            ShowLotComplete(item.Explaination);
                            break;
                    }
                });
        }

        /// <summary>
        /// Parses a job-complete message and shows it in the LP1 or LP2 slot of the shared dialog,
        /// opening the dialog only if it is not already up.
        /// </summary>
        private void ShowLotComplete(string result)
        {
            _enablePopJobCompleteDialog = (bool)Singleton<QueryDataClient>.Instance.Service.GetConfig("System.DisplayPopDialogWhenJobComplete");
            if (!_enablePopJobCompleteDialog)
                return;
            // Expected layout: module;size;lot;wafer count;start;end. For example
            // "LP1;WS4;L01;25;t1;t2" gives module LP1 and lot L01, and needs at least six fields
            // to be used.
            var infos = result.Split(';');
            if (infos.Length > 5)
            {
                string module = infos[0];
                _lotCompleteDialog.DisplayName = "Information";
                if (module == "LP1")
                {
                    _lotCompleteDialog.LP1LotComplete.Module = module;
                    _lotCompleteDialog.LP1LotComplete.LotID = infos[2];
                    _lotCompleteDialog.LP1LotComplete.WaferNumber = infos[3];
                    _lotCompleteDialog.LP1LotComplete.StartTime = infos[4];
                    _lotCompleteDialog.LP1LotComplete.EndTime = infos[5];

                    // Only the codes WS3, WS4 and WS6 are translated, each into "WS" followed by a
                    // configured value. Any other code leaves the slot's previous wafer size in
                    // place.
                    switch (infos[1])
                    {
                        case "WS3":
                            _lotCompleteDialog.LP1LotComplete.WaferSize = string.Format("WS{0}", Singleton<QueryDataClient>.Instance.Service.GetConfig("System.SmallWafer"));
                            break;
                        case "WS4":
                            _lotCompleteDialog.LP1LotComplete.WaferSize = string.Format("WS{0}", Singleton<QueryDataClient>.Instance.Service.GetConfig("System.MidWafer"));
                            break;
                        case "WS6":
                            _lotCompleteDialog.LP1LotComplete.WaferSize = string.Format("WS{0}", Singleton<QueryDataClient>.Instance.Service.GetConfig("System.BigWafer"));
                            break;
                    }
                    // The slot's fields are set one by one, so it is told to refresh its bindings
                    // only after all of them are filled.
                    _lotCompleteDialog.LP1LotComplete.InvokePropertyChanged();
                }
                if (module == "LP2")
                {
                    _lotCompleteDialog.LP2LotComplete.Module = module;
                    _lotCompleteDialog.LP2LotComplete.LotID = infos[2];
                    _lotCompleteDialog.LP2LotComplete.WaferNumber = infos[3];
                    _lotCompleteDialog.LP2LotComplete.StartTime = infos[4];
                    _lotCompleteDialog.LP2LotComplete.EndTime = infos[5];

                    switch (infos[1])
                    {
                        case "WS3":
                            _lotCompleteDialog.LP2LotComplete.WaferSize = string.Format("WS{0}", Singleton<QueryDataClient>.Instance.Service.GetConfig("System.SmallWafer"));
                            break;
                        case "WS4":
                            _lotCompleteDialog.LP2LotComplete.WaferSize = string.Format("WS{0}", Singleton<QueryDataClient>.Instance.Service.GetConfig("System.MidWafer"));
                            break;
                        case "WS6":
                            _lotCompleteDialog.LP2LotComplete.WaferSize = string.Format("WS{0}", Singleton<QueryDataClient>.Instance.Service.GetConfig("System.BigWafer"));
                            break;
                    }
                    _lotCompleteDialog.LP2LotComplete.InvokePropertyChanged();
                }
                // Passed the module text as received, so a module other than LP1 or LP2 still
                // reaches `SetVisible` without filling any slot.
                _lotCompleteDialog.SetVisible(module, true);
            }
            // This check runs whatever the field count. If the dialog is already open, the new
            // data only appears in its slot and no second modal is started.
            if (!_lotCompleteDialog.IsDisplayed)//没有其他LP再显示中
            {
                _lotCompleteDialog.IsDisplayed = true;
                // `ShowDialog` blocks until the dialog closes. Running it from a pool task that
                // invokes onto the UI thread lets the current dispatcher call return at once,
                // while the pool thread waits for the dialog to close.
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        WindowManager wm = new WindowManager();
                        wm.ShowDialog(_lotCompleteDialog);
                        // Reset only after the modal returns, so events arriving in the meantime
                        // update the open dialog instead of stacking new ones.
                        _lotCompleteDialog.IsDisplayed = false;
                    });
                });
            }
        }

        /// <summary>
        /// Appends a log event to the rolling list on the UI thread, and copies critical ones to
        /// the warning list.
        /// </summary>
        private void LogEvent(EventItem obj)
        {
            if (obj.Type != EventType.Log)
                return;

            Application.Current.Dispatcher.Invoke(delegate
            {
                // The trim runs before the add, so the list settles at 101 entries. At 101, one
                // entry is removed down to 100, then the new one makes 101 again.
                while (EventLogList.Count > 100) //only reserved 100 logs
                {
                    EventLogList.RemoveAt(0); //remove first alarm
                }

                EventLogList.Add(obj);
                if (obj.Level == EventLevel.Critical)
                    WarnEventLogList.Add(obj);
            });

            // Runs after the synchronous Invoke, so the count already includes any item just
            // added.
            if (WarnEventLogList.Count() > 0)
                IsAlarmListOpen = true;
        }

        private void ResetAlarmList()
        {
            WarnEventLogList.Clear();
        }



        /// <summary>
        /// Bound to key presses in the login form; only the Return key submits.
        /// </summary>
        public void Enter(KeyEventArgs args, string loginName, PasswordBox password, Role role)
        {
            if (args.Key == Key.Return)
                Login(loginName, password, role);
        }

        /// <summary>
        /// Sends the credentials to the account service. On success it fills the shared user
        /// context, loads the menus allowed for the role, opens the first page and flips the view
        /// to logged in. On failure it shows a message chosen by the returned reason.
        /// </summary>
        public void Login(string loginName, PasswordBox password, Role role)
        {
            try
            {
                var result = Singleton<AccountClient>.Instance.Service.LoginEx(loginName, password.Password, role.RoleID);
                if (result.ActSucc)
                {
                    BaseApp.Instance.UserContext.LoginId = result.SessionId;
                    BaseApp.Instance.UserMode = UserMode.Normal;
                    BaseApp.Instance.UserContext.LoginName = loginName;
                    BaseApp.Instance.UserContext.Role = role;
                    BaseApp.Instance.UserContext.RoleID = role.RoleID;
                    BaseApp.Instance.UserContext.RoleName = role.RoleName;
                    BaseApp.Instance.UserContext.LoginTime = DateTime.Now;
                    BaseApp.Instance.UserContext.LastAccessTime = DateTime.Now;
                    BaseApp.Instance.UserContext.IsLogin = true;
                    // Menus are filtered by role ID from the full loaded list, so `InitMenu` below
                    // must run after this load to see the right items.
                    BaseApp.Instance.MenuManager.LoadMenu(RoleAccountProvider.Instance.GetMenusByRole(role.RoleID, BaseApp.Instance.MenuLoader.MenuList));
                    IsAutoLogout = role.IsAutoLogout;
                    LogoutTime = role.LogoutTime;
                    InitMenu();

                    IsLogin = true;

                    // Registers "System.RtStatus" with the states manager once the user is logged
                    // in.
                    BaseApp.Instance.StatesManager.Register(new List<string> { "System.RtStatus" }, true);

                    LoginName = loginName;
                    RoleName = role.RoleName;
                    LOG.Info(string.Format("{0} login as {1}", loginName, role.RoleName));
                }
                else
                {
                    AuthorizeResult authResult;
                    // The failure reason arrives as text. If it does not parse, `authResult` keeps
                    // the enum's default value, and a reason not listed below shows no message.
                    Enum.TryParse(result.Description, out authResult);
                    switch (authResult)
                    {
                        case AuthorizeResult.None:
                            DialogBox.ShowError("Not connected with RT.");
                            break;
                        case AuthorizeResult.WrongPwd:
                            DialogBox.ShowError("Invalid password.");
                            break;
                        case AuthorizeResult.HasLogin:
                            DialogBox.ShowError("{0} has already logged in.", loginName);
                            break;
                        case AuthorizeResult.NoMatchRole:
                            DialogBox.ShowError("{0} does not match {1} role.", loginName, role.RoleName);
                            break;
                        case AuthorizeResult.NoMatchUser:
                            DialogBox.ShowError("{0} does not exists.", loginName);
                            break;
                        case AuthorizeResult.NoSession:
                            DialogBox.ShowError("The current session is invalid.");
                            break;
                    }
                }
                // Clears the password box after both success and failure, but not when an
                // exception jumps to the catch.
                password.Clear();
            }
            catch (Exception e)
            {
                // Any exception, including a service call failure, is only logged. The user stays
                // on the login screen with no message.
                LOG.Error(e.Message, e);
            }
        }

        public void Logout()
        {
            this.OnLogoutCommand();
        }

        /// <summary>
        /// 退出命令调用
        /// </summary>
        public void OnLogoutCommand()
        {
            WindowManager wm = new WindowManager();
            var logoff = new LogoffViewModel();
            wm.ShowDialog(logoff);
            // The dialog's result becomes the user mode before the switch. A result other than
            // Logoff, Exit or Shutdown is stored but triggers no action.
            BaseApp.Instance.UserMode = logoff.DialogResult;
            switch (logoff.DialogResult)
            {
                case UserMode.Logoff:
                    {
                        #region 注销账户
                        BaseApp.Instance.UserMode = UserMode.Logoff;
                        if (BaseApp.Instance.UserContext.IsLogin)
                        {
                            try
                            {
                                // Unlike `Login`, a failure here is only logged. The screen still
                                // returns to login because `IsLogin` is cleared below either way.
                                Singleton<AccountClient>.Instance.Service.LogoutEx(BaseApp.Instance.UserContext.LoginName, BaseApp.Instance.UserContext.LoginId);
                                BaseApp.Instance.UserContext.IsLogin = false;
                                LOG.Info(string.Format("{0} logoff as {1}", BaseApp.Instance.UserContext.LoginName, BaseApp.Instance.UserContext.RoleName));
                            }
                            catch (Exception err)
                            {
                                LOG.Write(err);
                            }
                        }
                        IsLogin = false;
                        #endregion
                    }
                    break;
                case UserMode.Exit:
                    {
                        #region 退出应用程序
                        Singleton<AccountClient>.Instance.Service.LogoutEx(BaseApp.Instance.UserContext.LoginName, BaseApp.Instance.UserContext.LoginId);
                        BaseApp.Instance.UserMode = UserMode.Exit;
                        LOG.Info(string.Format("{0} exit as {1}", BaseApp.Instance.UserContext.LoginName, BaseApp.Instance.UserContext.RoleName));
                        MsgPool.TerminateAll(false);
                        // `UserMode` is already Exit at this point, so `CanClose` accepts this
                        // close instead of reopening the logout dialog.
                        TryClose();
                        #endregion
                    }
                    break;
                case UserMode.Shutdown:
                    {
                        #region 关机（弹出提示界面并启动模拟进度条，同时启动关机进程）
                        // The session is ended before the shutdown work starts, and this call is
                        // not wrapped in a try block.
                        Singleton<AccountClient>.Instance.Service.LogoutEx(BaseApp.Instance.UserContext.LoginName, BaseApp.Instance.UserContext.LoginId);

                        ShutdownWindow = new ShutdownViewModel();

                        ShutdownThread = new ShutDownSysncThread(ShutdownExecute);
                        wm.ShowWindow(ShutdownWindow);
                        // Delegate `BeginInvoke` runs `ShutdownExecute` on a pool thread.
                        // `ShutdownCallBack` runs when it finishes, with the delegate passed as
                        // the async state.
                        ShutdownThread.BeginInvoke(ShutdownCallBack, ShutdownThread);
                        #endregion
                    }
                    break;
            }
        }

        /// <summary>
        /// 一体机复位动作
        /// </summary>
        public void Reset()
        {
            // Sets RST on each trigger field, then asks the runtime to reset and empties the local
            // critical list.
            _trigGauge.RST = true;
            _trigAlarm.RST = true;
            _trigPMAStatsAlarm.RST = true;
            _trigPMBStatsAlarm.RST = true;
            _trigPMAStatsWarning.RST = true;
            _trigPMBStatsWarning.RST = true;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.Reset");
            ResetAlarmList();
        }

        public void BuzzerOff()
        {
            // Builds the operation name as "module.operation" from the two enum values.
            Singleton<InvokeClient>.Instance.Service.DoOperation(string.Format("{0}.{1}", ModuleName.EFEM, VirgoCommon.EfemOperation.BuzzerOff));
        }

        public void FAEnable()
        {
            // `FAEnable` and `FADisable` send the same operation with a different argument string.
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FAEnable");
        }

        public void FADisable()
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.FACommand", "FADisable");
        }

        /// <summary>
        /// Logs out without asking, as used by the idle timer. It also reloads the roles, so the
        /// login screen's list is current when it reappears.
        /// </summary>
        public void Logoff()
        {
            BaseApp.Instance.UserMode = UserMode.Logoff;
            if (BaseApp.Instance.UserContext.IsLogin)
            {
                try
                {
                    Singleton<AccountClient>.Instance.Service.LogoutEx(BaseApp.Instance.UserContext.LoginName, BaseApp.Instance.UserContext.LoginId);
                    BaseApp.Instance.UserContext.IsLogin = false;
                    LOG.Info(string.Format("{0} logoff as {1}", BaseApp.Instance.UserContext.LoginName, BaseApp.Instance.UserContext.RoleName));
                }
                catch (Exception err)
                {
                    LOG.Write(err);
                }
            }
            IsLogin = false;
            Roles = RoleAccountProvider.Instance.GetRoles();
        }

        /// <summary>
        /// Timer callback that polls the base class's subscriptions, then applies the current
        /// role's idle limit.
        /// </summary>
        protected override bool OnTimer()
        {
            try
            {
                base.Poll();
                List<Role> allRole = RoleAccountProvider.Instance.GetRoles();
                if (!String.IsNullOrEmpty(BaseApp.Instance.UserContext.RoleName))
                {
                    // Re-reads the role each pass, so a change to its logout settings takes effect
                    // while the user is logged in. A role name with no match ends the pass in the
                    // catch.
                    Role currentRole = allRole.Find(x => x.RoleName == BaseApp.Instance.UserContext.RoleName);
                    LogoutTime = currentRole.LogoutTime;
                    IsAutoLogout = currentRole.IsAutoLogout;
                    var lastime = GetLastInputTime();
                    // `LogoutTime` 5 gives 300 seconds, so a user idle for 300 s or more is logged
                    // off. Once `IsLogin` is false, later passes do nothing.
                    if (lastime >= LogoutTime * 60 && IsLogin && IsAutoLogout)
                        Logoff();
                }

            }
            catch (Exception ex)
            {
                LOG.Error(ex.Message);
            }
            // Returns true whatever happens, including after a logged exception.
            return true;
        }

        /// <summary>
        /// Closing is refused while a user is in Normal mode; instead the logout dialog is queued.
        /// Any other mode, such as one set by Exit, Shutdown or Logoff, lets the window close.
        /// </summary>
        public override void CanClose(Action<bool> callback)
        {
            if (BaseApp.Instance.UserMode == UserMode.Normal)
            {
                callback(false);
                // Queued at Background priority so the dialog opens after the current close
                // request has been answered with false.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(() =>
                {
                    OnLogoutCommand();
                }));
            }
            else
                callback(true);
        }

        protected override void OnInitialize()
        {
            this.DisplayName = "JetPlasma";
            base.OnInitialize();
            // The clock timer starts here and keeps ticking every second, independent of the
            // enable and disable calls in activate and deactivate.
            StartTimer();
            DrawSciChart();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            ShowAllEvents();
            // Pairs with `EnableTimer(false)` in `OnDeactivate`.
            EnableTimer(true);
        }

        /// <summary>
        /// After subscribed values refresh, removes finished lots from the open dialog whose
        /// cassette is no longer present, and closes the dialog once no slot is visible.
        /// </summary>
        protected override void InvokeAfterUpdateProperty(Dictionary<string, object> data)
        {
            base.InvokeAfterUpdateProperty(data);
            if (LP1Present == 0 && _lotCompleteDialog.IsDisplayed && _lotCompleteDialog.LP1Visibility == Visibility.Visible)
            {
                _lotCompleteDialog.LP1LotComplete.Clear();
                _lotCompleteDialog.SetVisible("LP1", false);
            }
            if (LP2Present == 0 && _lotCompleteDialog.IsDisplayed && _lotCompleteDialog.LP2Visibility == Visibility.Visible)
            {
                _lotCompleteDialog.LP2LotComplete.Clear();
                _lotCompleteDialog.SetVisible("LP2", false);

            }

            // `IsDisplayed` is cleared here as well as after `ShowDialog` returns, so a new
            // job-complete event can open the dialog again.
            if (_lotCompleteDialog.LP1Visibility == Visibility.Hidden && _lotCompleteDialog.LP2Visibility == Visibility.Hidden && _lotCompleteDialog.IsDisplayed)
            {
                _lotCompleteDialog.TryClose(true);
                _lotCompleteDialog.IsDisplayed = false;
            }


        }

        private void DrawSciChart()
        {
            SciChartSurface sciChart = new SciChartSurface();
            var xAxis = new NumericAxis { AxisTitle = "Number of Samples (per series)" };
            var yAxis = new NumericAxis { AxisTitle = "Value" };
            sciChart.XAxis = xAxis;
            sciChart.YAxis = yAxis;

            sciChart.ChartModifier = new ModifierGroup(new RubberBandXyZoomModifier(), new ZoomExtentsModifier());

            var annotationText = new TextAnnotation { Text = "Hello World!" };
            annotationText.X1 = 5d;
            annotationText.Y1 = 5d;

            sciChart.Annotations.Add(annotationText);
        }

        /// <summary>
        /// The view is cast to `MainView` and its login-name box gets focus, so typing can begin at
        /// once.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            this._view = view as MainView;
            _view.tbLoginName.Focus();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            EnableTimer(false);
        }

        /// <summary>
        /// Signature of the shutdown work, needed to call it with `BeginInvoke` and `EndInvoke`.
        /// </summary>
        public delegate void ShutDownSysncThread();

        /// <summary>
        /// Runs on the pool thread started by `OnLogoutCommand`. It stops message handling, sets
        /// the mode to Shutdown so `CanClose` allows the close, and closes the window.
        /// </summary>
        private void ShutdownExecute()
        {
            MsgPool.TerminateAll(false);
            BaseApp.Instance.UserMode = UserMode.Shutdown;
            BaseApp.Instance.UserContext.IsLogin = false;
            LOG.Info(string.Format("{0} shutdown as {1}", BaseApp.Instance.UserContext.LoginName, BaseApp.Instance.UserContext.RoleName));
            TryClose();
        }

        /// <summary>
        /// Closes the progress window, then calls `EndInvoke`, which rethrows any exception from
        /// `ShutdownExecute` here.
        /// </summary>
        private void ShutdownCallBack(IAsyncResult result)
        {
            if (ShutdownWindow != null)
            {
                ShutdownWindow.TryClose();
            }
            ShutdownThread.EndInvoke(result);
        }

        /// <summary>
        /// Runs on each login. It replaces the history with a new empty list and opens the first
        /// submenu of the first top-level menu that has children. If no menu has children, no page
        /// is opened.
        /// </summary>
        private void InitMenu()
        {
            this.MenuItems = BaseApp.Instance.MenuManager.MenuItems;
            this.HistoryMenus = new ObservableCollection<AppMenu>();

            if (MenuItems.Count > 0)
            {
                foreach (AppMenu item in MenuItems)
                {
                    if (item.MenuItems.Count > 0)
                    {
                        SwitchMenuItem(item.MenuItems[0]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clicking a top-level menu reopens the submenu last used under it, or the first one. A
        /// top-level menu without children does nothing.
        /// </summary>
        public void MainSwitchMenuItem(AppMenu menuViewItem)
        {
            if (menuViewItem.MenuItems.Count > 0)
            {
                if (menuViewItem.LastSelectedSubMenu != null)
                    SwitchMenuItem(menuViewItem.LastSelectedSubMenu);
                else
                    SwitchMenuItem(menuViewItem.MenuItems[0]);
            }
        }

        /// <summary>
        /// Opens the page for a submenu. The view model is created by reflection on first use and
        /// cached on the menu item, so a page keeps its state when the user switches away and back.
        /// </summary>
        public void SwitchMenuItem(AppMenu menuViewItem, object queryFilter = null)
        {
            // Items with no view-model type name do nothing at all: no activation, no selection
            // change.
            if (menuViewItem.ViewModel != null && menuViewItem.ViewModel != string.Empty)
            {
                if (menuViewItem.Model == null)
                {
                    menuViewItem.Model = AssemblyUtil.CreateInstance(AssemblyUtil.GetType(menuViewItem.ViewModel)) as BaseModel;
                    (menuViewItem.Model as BaseModel).Permission = menuViewItem.Permission;
                    (menuViewItem.Model as BaseModel).Token = BaseApp.Instance.UserContext.Token;
                    if (menuViewItem.Model is ISupportMultipleSystem)
                        (menuViewItem.Model as ISupportMultipleSystem).SystemName = menuViewItem.System;
                    // An RF calibration page gets a `CustomCalibration` for its system name if it
                    // has none yet. This runs after `SystemName` is set above.
                    if (menuViewItem.Model is RFCalibrationViewModel)
                    {
                        var rfmodel= menuViewItem.Model as RFCalibrationViewModel;
                        if (rfmodel.CustomParameter == null)
                            rfmodel.CustomParameter = new CustomCalibration(rfmodel.SystemName);
                    }
                }
                ActivateItem(menuViewItem.Model as BaseModel);
                CurrentViewModel = menuViewItem.Model as BaseModel;
                // `MAX_PAGE` leaves the application's current page unchanged.
                if((menuViewItem.Model as BaseModel).Page!=PageID.MAX_PAGE)
                    BaseApp.Instance.SetCurrentPage((menuViewItem.Model as BaseModel).Page);

                HandleSubAndHistoryMenu(menuViewItem);
                // Both the previous item and its parent are deselected. This relies on every
                // submenu having a non-null `Parent`.
                if (_currentMenuItem != null)
                {
                    _currentMenuItem.Selected = false;
                    _currentMenuItem.Parent.Selected = false;
                }
                menuViewItem.Selected = true;
                menuViewItem.Parent.Selected = true;
                menuViewItem.Parent.LastSelectedSubMenu = menuViewItem;
                _currentMenuItem = menuViewItem;

                // A filter is applied one second later on a pool thread. It assumes the page is a
                // `ProcessHistoryViewModel`.
                if (queryFilter != null)
                {
                    System.Threading.Tasks.Task.Delay(1000).ContinueWith(x =>
                    {
                        ProcessHistoryViewModel viewmodel = menuViewItem.Model as ProcessHistoryViewModel;
                        viewmodel.Query(queryFilter);
                    });
                }

            }
        }

        /// <summary>
        /// Shows the siblings of the chosen item as the submenu bar and moves the item to the front
        /// of a most-recent list of at most eight.
        /// </summary>
        private void HandleSubAndHistoryMenu(AppMenu menuitem)
        {
            this.SubMenuItems = menuitem.Parent.MenuItems;

            // 在历史记录中包括，就删除后面，全部放入顶端
            if (!HistoryMenus.Contains(menuitem))
            {
                // 如果历史记录大于 8个，删除最后
                if (HistoryMenus.Count >= 8)
                    HistoryMenus.RemoveAt(7);
                // With eight entries, index 7 is dropped and the new item goes to index 0, so the
                // count stays at eight.
                HistoryMenus.Insert(0, menuitem);
            }
            else
            {
                // An item already in the list is moved to the front rather than added twice.
                HistoryMenus.Remove(menuitem);
                HistoryMenus.Insert(0, menuitem);
            }
        }

        /// <summary>
        /// Finds a page by top-level ID and then submenu ID, and opens it with an optional history
        /// filter. It returns false if either ID has no match.
        /// </summary>
        public bool SwitchPage(string firstLevelMenuID, string secondLevelMenuID, object queryFilter = null)
        {
            foreach (var menu in BaseApp.Instance.MenuManager.MenuItems)
            {
                if (menu.MenuID == firstLevelMenuID)
                {
                    foreach (var subMenu in menu.MenuItems)
                    {
                        if (subMenu.MenuID == secondLevelMenuID)
                        {
                            SwitchMenuItem(subMenu, queryFilter);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Updated every second by `Each_Tick`, which raises the change notification itself.
        /// </summary>
        public string NowDateTime { get; set; }

        public bool IsLogin
        {
            get { return _IsLogin; }
            set
            {
                _IsLogin = value;
                this.NotifyOfPropertyChange("IsLogin");
            }
        }
        /// <summary>
        /// Backing fields for the bindable properties below. The two command fields are created
        /// lazily on first read.
        /// </summary>
        private List<Role> roles;
        private ICommand menuItemClickCommand;
        private ICommand mainmenuItemClickCommand;
        private MainView _view;
        /// <summary>
        /// The submenu selected last. `SwitchMenuItem` uses it to deselect the old item and its
        /// parent.
        /// </summary>
        private AppMenu _currentMenuItem;

        private List<AppMenu> menuItems;
        private List<AppMenu> subMenuItems;
        private ObservableCollection<AppMenu> historyItems;
        private string context;
        private Dictionary<Type, BaseModel> _models;
        /// <summary>
        /// A `DispatcherTimer` raises `Tick` on the UI thread, so `Each_Tick` can update bound
        /// properties directly. The interval is 1000 ms.
        /// </summary>
        private void StartTimer()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            timer.Tick += new EventHandler(Each_Tick);

            timer.Start();
        }

        public void Each_Tick(object sender, EventArgs e)
        {
            // Formats the time with a 24-hour clock, for example 2000-01-31 13:05:09.
            this.NowDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            NotifyOfPropertyChange("NowDateTime");
        }

        #region Properties
        public List<Role> Roles
        {
            get { return roles; }
            set
            {
                roles = value;
                NotifyOfPropertyChange("Roles");
            }
        }
        /// <summary>
        /// The command is built once and reused. It forwards a clicked submenu to `SwitchMenuItem`
        /// with no filter.
        /// </summary>
        public ICommand MenuItemClickCommand
        {
            get
            {
                if (menuItemClickCommand == null)
                    menuItemClickCommand = new BaseCommand<AppMenu>(
                        (AppMenu menuViewItem) =>
                            SwitchMenuItem(menuViewItem)
                            );
                return menuItemClickCommand;
            }
        }
        /// <summary>
        /// Forwards a clicked top-level menu to `MainSwitchMenuItem`.
        /// </summary>
        public ICommand MainMenuItemClickCommand
        {
            get
            {
                if (mainmenuItemClickCommand == null)
                    mainmenuItemClickCommand = new BaseCommand<AppMenu>(
                        (AppMenu menuViewItem) =>
                            MainSwitchMenuItem(menuViewItem)
                            );
                return mainmenuItemClickCommand;
            }
        }
        public List<AppMenu> MenuItems
        {
            get { return menuItems; }
            set
            {
                menuItems = value;
                NotifyOfPropertyChange("MenuItems");
            }
        }

        /// <summary>
        /// Replaced on every page switch with the children of the chosen item's parent.
        /// </summary>
        public List<AppMenu> SubMenuItems
        {
            get { return subMenuItems; }
            set
            {
                subMenuItems = value;
                NotifyOfPropertyChange("SubMenuItems");
            }
        }

        /// <summary>
        /// Recreated by `InitMenu` on each login and reordered in place by
        /// `HandleSubAndHistoryMenu`.
        /// </summary>
        public ObservableCollection<AppMenu> HistoryMenus
        {
            get { return historyItems; }
            set
            {
                historyItems = value;
                NotifyOfPropertyChange("HistoryMenus");
            }
        }

        public string Context
        {
            get
            {
                return context;
            }
            set
            {
                context = value;
                NotifyOfPropertyChange("Context");
            }
        }

        /// <summary>
        /// Set only by `SwitchMenuItem`, to the model just activated.
        /// </summary>
        public BaseModel CurrentViewModel { get; private set; }

        /// <summary>
        /// Returns the shared user context, not a copy, so login and logout changes show here.
        /// </summary>
        public UserContext User
        {
            get
            {
                return BaseApp.Instance.UserContext;
            }
        }
        #endregion
    }
}
