/*
 * Backs the leak-check page of one process module. It shows state, pressure and past leak-check
 * results, and sends leak-check, abort and delete requests for the module named by SystemName. The
 * editable setpoints are read from the module's pump configuration when the page is activated, and
 * they are written back just before a leak check starts. Each data update first refreshes the menu
 * permission, clears gas-line choices whose MFC is disabled, and reloads history when the trigger
 * fed with the leak-check state fires. After the update it reloads history again while no result
 * row is selected, and the three command methods do nothing unless the refreshed permission equals
 * execute rights.
 */
using System.Collections.Generic;

using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.Util;
using Torrozo.Core.Utilities;

using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.OperationCenter;

using VirgoCommon;
using VirgoUI.Client.Models.Sys;
using System.Windows;

using OpenSEMI.ClientBase;

namespace VirgoUI.Client.Models.PMs
{
    public class LeakCheckViewModel : ModuleUiViewModelBase , ISupportMultipleSystem
    {
        /// <summary>
        /// Holds 0 until the first data update sets it from the permission lookup, so any command
        /// issued before then is compared against 0.
        /// </summary>
        private int MenuPermission; // 菜单操作权限
        private bool _isEnableGasLine;
        public bool IsEnableGasLine
        {
            get
            {
                // The getter never reads the backing field; it is worked out each time from the
                // mode text and IsLeakCheckEnabled. With the constructor's default mode
                // "ChamberAndGasLine2", neither string matches, so this returns false until
                // another mode is chosen.
                return (LeakCheckModeSetPoint == "ChamberAndGasLine" || LeakCheckModeSetPoint == "ChamberAndGasLineAndFAC") && IsLeakCheckEnabled;
            }
            set
            {
                _isEnableGasLine = value;
                NotifyOfPropertyChange("IsEnableGasLine");
            }
        }
        public bool IsLeakCheckEnabled
        {
            get
            {
                // Editing is allowed only in manual mode while the module is not already in the
                // LeakCheck state.
                return IsManualMode && !IsLeakCheck;
            }
        }

        /// <summary>
        /// The setpoints are kept as raw text; OnActivate fills them from configuration and
        /// LeakCheck sends them on unchanged.
        /// </summary>
        [IgnorePropertyChange]
        public string LeakCheckModeSetPoint { get; set; }
        [IgnorePropertyChange]
        public string LeakCheckPumpDownTimeSetPoint { get; set; }
        [IgnorePropertyChange]
        public string LeakCheckTimeSetPoint { get; set; }
        [IgnorePropertyChange]
        public string LeakRateUpperLimitSetPoint { get; set; }
        [IgnorePropertyChange]
        public string LeakCheckFlowScale { get; set; }

        /// <summary>
        /// Each flag reports whether the matching MFC gas line is enabled;
        /// InvokeBeforeUpdateProperty uses it to clear the gas-line choice of the same number.
        /// </summary>
        [Subscription("IoMfc.MfcGas1.IsEnable")]
        public bool MfcGas1Enable { get; set; }

        [Subscription("IoMfc.MfcGas2.IsEnable")]
        public bool MfcGas2Enable { get; set; }
        [Subscription("IoMfc.MfcGas3.IsEnable")]
        public bool MfcGas3Enable { get; set; }
        [Subscription("IoMfc.MfcGas4.IsEnable")]
        public bool MfcGas4Enable { get; set; }
        [Subscription("IoMfc.MfcGas5.IsEnable")]
        public bool MfcGas5Enable { get; set; }

        /// <summary>
        /// The five EnableGasLine flags are the user's choice of which gas lines to include, sent
        /// as "True" or "False" arguments to the leak-check operation.
        /// </summary>
        private bool _enableGasLine1;
        public bool EnableGasLine1
        {
            get
            {
                return _enableGasLine1;
            }
            set
            {
                _enableGasLine1 = value;
                NotifyOfPropertyChange("EnableGasLine1");
            }
        }

        private bool _enableGasLine2;
        public bool EnableGasLine2
        {
            get
            {
                return _enableGasLine2;
            }
            set
            {
                _enableGasLine2 = value;
                NotifyOfPropertyChange("EnableGasLine2");
            }
        }

        private bool _enableGasLine3;
        public bool EnableGasLine3
        {
            get
            {
                return _enableGasLine3;
            }
            set
            {
                _enableGasLine3 = value;
                NotifyOfPropertyChange("EnableGasLine3");
            }
        }

        private bool _enableGasLine4;
        public bool EnableGasLine4
        {
            get
            {
                return _enableGasLine4;
            }
            set
            {
                _enableGasLine4 = value;
                NotifyOfPropertyChange("EnableGasLine4");
            }
        }

        private bool _enableGasLine5;
        public bool EnableGasLine5
        {
            get
            {
                return _enableGasLine5;
            }
            set
            {
                _enableGasLine5 = value;
                NotifyOfPropertyChange("EnableGasLine5");
            }
        }

        [Subscription(VirgoDevice.ProcessGauge)]
        public AITPressureMeterData ProcessGauge { get; set; }

        [Subscription(VirgoDevice.PressureGauge)]
        public AITPressureMeterData PressureGauge { get; set; }

        [Subscription(VirgoDevice.ForelineGauge)]
        public AITPressureMeterData ForelineGauge { get; set; }

        [Subscription("LeakCheckElapseTime")]
        public string LeakCheckElapseTime { get; set; }

        /// <summary>
        /// Replaced as a whole by UpdateLeakCheckResult instead of being edited item by item, so
        /// the notification on that property is what refreshes the bound grid.
        /// </summary>
        public List<LeakCheckResultItem> LeakCheckResultList { get; set; }


        [Subscription("IsAutoMode")]
        public bool IsAutoMode { get; set; }

        [Subscription(StateData.PMState)]
        public int PMStatus { get; set; }



        public string Status
        {
            get
            {
                // An int with no matching PMState member is shown as its number, since enum
                // ToString falls back to the numeric value.
                return ((PMState)PMStatus).ToString();
            }
        }
        public string Pressure
        {
            get
            {
                // FeedBack is rounded to a whole number and the unit is appended with no space, so
                // 12.6 gives "13" followed by the unit text; with no gauge data it shows "0".
                return ProcessGauge == null ? "0" : ProcessGauge.FeedBack.ToString("F0") + ProcessGauge.Unit;
            }
        }


        public bool IsLeakCheck
        {
            get
            {
                return PMStatus == (int)PMState.LeakCheck;
            }
        }
        public bool IsManualMode
        {
            get
            {
                return !IsAutoMode;
            }
        }
        public bool IsEnableLeakCheck
        {
            get
            {
                // Starting is allowed only from Idle in manual mode, which is stricter than
                // IsLeakCheckEnabled, which accepts any state except LeakCheck.
                return !IsAutoMode && PMStatus == (int)PMState.Idle;
            }
        }

        public LeakCheckResultItem CurrentLeakCheckResultItem { get; set; }
        /// <summary>
        /// Its CLK input is set from IsLeakCheck on each data update, and its Q output decides
        /// whether history is reloaded.
        /// </summary>
        F_TRIG _trigLeakCheckFinished = new F_TRIG();

        public LeakCheckViewModel()
        {
            // All five gas lines start selected; the next data update clears any whose MFC reports
            // disabled.
            LeakCheckModeSetPoint = LeakCheckMode.ChamberAndGasLine2.ToString();
            EnableGasLine1 = true;
            EnableGasLine2 = true;
            EnableGasLine3 = true;
            EnableGasLine4 = true;
            EnableGasLine5 = true;
            NotifyOfPropertyChange("EnableGasLine1");
            NotifyOfPropertyChange("EnableGasLine2");
            NotifyOfPropertyChange("EnableGasLine3");
            NotifyOfPropertyChange("EnableGasLine4");
            NotifyOfPropertyChange("EnableGasLine5");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            LeakCheckPumpDownTimeSetPoint = Singleton<QueryDataClient>.Instance.Service.GetConfig(SystemName + ".Pump.LeakCheckPumpingTime").ToString();
            LeakCheckTimeSetPoint = Singleton<QueryDataClient>.Instance.Service.GetConfig(SystemName + ".Pump.LeakCheckWaitTime").ToString();
            // The config value is unboxed as double before narrowing to float, because a boxed
            // double cannot be unboxed directly to float; for example, 0.5 becomes the text "0.5".
            LeakRateUpperLimitSetPoint = ((float)(double)Singleton<QueryDataClient>.Instance.Service.GetConfig(SystemName + ".Pump.LeakRate")).ToString();
        }

        public void UpdateLeakCheckResult(string Module)
        {
            // Fetches the stored results for the given module and replaces the list.
            LeakCheckResultList = Singleton<QueryDataClient>.Instance.Service.GetHistoryLeakCheck(Module);
            InvokePropertyChanged("LeakCheckResultList");
        }


        protected override void InvokeBeforeUpdateProperty(Dictionary<string, object> data)
        {
            // The permission key is "LeakCheck" plus the module name, so each module page keeps
            // its own rights.
            MenuPermission = BaseApp.Instance.GetPermission("LeakCheck" + SystemName);

            // This method only clears gas-line choices; a line that turns enabled again stays
            // unselected unless it is set back elsewhere.
            if (!MfcGas1Enable) EnableGasLine1 = false;
            if (!MfcGas2Enable) EnableGasLine2 = false;
            if (!MfcGas3Enable) EnableGasLine3 = false;
            if (!MfcGas4Enable) EnableGasLine4 = false;
            if (!MfcGas5Enable) EnableGasLine5 = false;

            _trigLeakCheckFinished.CLK = IsLeakCheck;
            if (_trigLeakCheckFinished.Q)
            {

                // The reload runs synchronously on the UI thread, because it replaces a list that
                // is bound to the view.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    UpdateLeakCheckResult(SystemName);
                });

            }
        }

        protected override void InvokeAfterUpdateProperty(Dictionary<string, object> data)
        {
            // While no row is selected, history reloads on every update. Once a row is selected,
            // reloading stops, so the selection is not lost, until DeleteLeakCheck clears it.
            if (CurrentLeakCheckResultItem == null)
            {
                UpdateLeakCheckResult(SystemName);
            }

        }
        public void LeakCheck()
        {
            // Only an exact match with execute rights passes; any other value makes the call
            // return silently.
            if (!(MenuPermission == (int)OpenSEMI.ClientBase.Permission.PERMISSION_EXECUTE)) return;
            if (!this.IsLeakCheck)
            {
                // The three setpoints are saved to configuration first, so that OnActivate reloads
                // these values the next time the page opens.
                Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", SystemName + ".Pump.LeakCheckPumpingTime", LeakCheckPumpDownTimeSetPoint.ToString());
                Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", SystemName + ".Pump.LeakCheckWaitTime", LeakCheckTimeSetPoint.ToString());
                Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", SystemName + ".Pump.LeakRate", LeakRateUpperLimitSetPoint.ToString());

                // The arguments are positional: pump-down time, wait time, mode, leak-rate limit,
                // and then the five gas-line flags, in order.
                Singleton<InvokeClient>.Instance.Service.DoOperation(SystemName + ".LeakCheck", LeakCheckPumpDownTimeSetPoint, LeakCheckTimeSetPoint, LeakCheckModeSetPoint, LeakRateUpperLimitSetPoint, EnableGasLine1.ToString(), EnableGasLine2.ToString(), EnableGasLine3.ToString(), EnableGasLine4.ToString(), EnableGasLine5.ToString());
            }
        }

        public void AbortLeakCheck()
        {
            if (!(MenuPermission == (int)OpenSEMI.ClientBase.Permission.PERMISSION_EXECUTE)) return;
            // Asks for Yes or No first, and the abort is sent with no arguments only on Yes; the
            // current state is not checked.
            if (System.Windows.MessageBox.Show("是否确认停止检漏？", "JetPlasma", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                Singleton<InvokeClient>.Instance.Service.DoOperation(SystemName + ".Abort");
        }

        public void DeleteLeakCheck()
        {
            if (!(MenuPermission == (int)OpenSEMI.ClientBase.Permission.PERMISSION_EXECUTE)) return;
            // With nothing selected, only a notice is shown and no request is sent.
            if (CurrentLeakCheckResultItem == null)
            {
                System.Windows.MessageBox.Show("请先选择要删除的检漏记录", "JetPlasma", System.Windows.MessageBoxButton.OK);
            }
            else
            {
                if (System.Windows.MessageBox.Show("是否确认删除当前检漏记录？", "JetPlasma", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    Singleton<InvokeClient>.Instance.Service.DoOperation(SystemName + ".DeleteLeakCheck", CurrentLeakCheckResultItem.Id);
                // The selection is cleared whether or not the user confirmed, so the next
                // InvokeAfterUpdateProperty reloads the history list.
                CurrentLeakCheckResultItem = null;
            }
        }


    }



}
