using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Core.Utilities;
using Virgo_D.UI.Config;

namespace VirgoUI.Client.Models.Sys
{
    /// <summary>
    /// A page that, while it is shown, polls the RT every second for the keys of its
    /// [Subscription] members and of Subscribe, writes the values into those members and
    /// tells the view.
    /// </summary>
    public class UiViewModelBase : UnitModel
    {
        private readonly PeriodicJob _timer;
        private readonly List<string> _keys = new List<string>();
        private bool _modulesInitialized;

        public UiViewModelBase()
        {
            _timer = new PeriodicJob(1000, OnTimer, "UIUpdaterThread - " + GetType().Name, false, true);
            ModuleTemperature = new Dictionary<string, float>();
        }

        /// <summary>
        /// The temperature shown for each chamber.
        /// </summary>
        public Dictionary<string, float> ModuleTemperature { get; private set; }

        /// <summary>
        /// Takes the load ports' modules, whose wafers are then read from the RT at each poll.
        /// </summary>
        protected void InitModules()
        {
            InitFOUP();
            _modulesInitialized = true;
        }

        /// <summary>
        /// What is put before each [Subscription] key.
        /// </summary>
        protected virtual string KeyPrefix
        {
            get { return string.Empty; }
        }

        protected string GetUnitStatusBackground(string status)
        {
            return TimeredMainViewModel.GetUnitStatusBackground(status);
        }

        protected void Subscribe(string key)
        {
            lock (_keys)
                if (!string.IsNullOrEmpty(key) && !_keys.Contains(key))
                    _keys.Add(key);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _timer.Start();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _timer.Pause();
        }

        public void InvokePropertyChanged(string propertyName)
        {
            NotifyOfPropertyChange(propertyName);
        }

        protected virtual void InvokeBeforeUpdateProperty(Dictionary<string, object> data)
        {
        }

        protected virtual void InvokeAfterUpdateProperty(Dictionary<string, object> data)
        {
        }

        private bool OnTimer()
        {
            try
            {
                Poll();
            }
            catch (Exception ex)
            {
                LOG.Error(ex.Message);
            }
            return true;
        }

        private void Poll()
        {
            var members = GetType().GetProperties().Cast<MemberInfo>().Concat(GetType().GetFields())
                .Where(m => m.GetCustomAttribute<SubscriptionAttribute>() != null)
                .ToDictionary(m => KeyPrefix + m.GetCustomAttribute<SubscriptionAttribute>().ModuleKey);
            List<string> keys;
            lock (_keys)
                keys = members.Keys.Union(_keys).ToList();
            if (keys.Count == 0) return;

            if (_modulesInitialized)
                ModuleManager.Refresh(FOUPA, FOUPB);
            var data = QueryDataClient.Instance.Service.PollData(keys);
            if (data == null) return;
            InvokeBeforeUpdateProperty(data);
            foreach (var member in members)
            {
                if (!data.TryGetValue(member.Key, out var value)) continue;
                try
                {
                    SetValue(member.Value, value);
                }
                catch (Exception ex)
                {
                    LOG.Error("由RT返回的数据更新失败" + member.Key, ex);
                }
            }
            Execute.OnUIThread(() =>
            {
                foreach (var property in GetType().GetProperties().Where(p => p.GetCustomAttribute<IgnorePropertyChangeAttribute>() == null))
                    NotifyOfPropertyChange(property.Name);
                InvokeAfterUpdateProperty(data);
            });
        }

        private void SetValue(MemberInfo member, object value)
        {
            var type = member is PropertyInfo property ? property.PropertyType : ((FieldInfo)member).FieldType;
            if (value != null && !type.IsInstanceOfType(value))
                value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (member is PropertyInfo p)
                p.SetValue(this, value);
            else
                ((FieldInfo)member).SetValue(this, value);
        }

        /// <summary>
        /// The process data items of a chamber, by data ID ("PMA.ChamberPressure"): the name shown
        /// in the culture, the database name and whether it is drawn on the pressure axis. Module
        /// "A" is the set of a chamber without bias RF, any other the set with it.
        /// </summary>
        public Dictionary<string, Tuple<string, string, bool>> GetDataElements(string culture, string module, string chamber)
        {
            return Singleton<SystemConfigManager>.Instance.GetMonitorDataList(module).ToDictionary(
                e => chamber + "." + e.Item1,
                e => Tuple.Create(culture == "zh-CN" && !string.IsNullOrEmpty(e.Item3) ? e.Item3 : e.Item2, e.Item1, e.Item4));
        }
    }
}
