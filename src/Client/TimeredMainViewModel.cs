/*
 * Keeps a view model in step with runtime data on a periodic background job. It also mirrors a
 * "stats_data" table into StatData and raises alarm or warning operations for two processed-wafer
 * counters. At construction it builds attribute predicates, then collects the subscription keys
 * declared on the runtime type's public properties and fields. Each tick, Poll fetches values for
 * those keys and writes them into matching members by reflection, including objects under
 * SubscriptionModuleAttribute properties. It then refreshes bindings on the UI dispatcher and
 * rebuilds the stats list. The predicates must be assigned before SubscribeKeys runs, because key
 * collection uses them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Caliburn.Micro;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.OperationCenter;
using SciChart.Core.Extensions;
using VirgoUI.Client.Models.History.Statistics;

namespace VirgoUI.Client
{
    public class TimeredMainViewModel : Conductor<Screen>.Collection.OneActive
    {
        private PeriodicJob _timer;

        public TimeredMainViewModel()
        {
            // OnTimer is the job's callback; nothing polls until EnableTimer(true) starts the job.
            _timer = new PeriodicJob(1000, OnTimer, "UIUpdaterThread - " + GetType().Name, false, true);
            StatData = new ObservableCollection<StatsDataListItem>();
            // Both predicates are reused by SubscribeKeys and UpdateSubscribe, so they must exist
            // before the SubscribeKeys call below.
            _isSubscriptionAttribute = attribute => attribute is SubscriptionAttribute;
            _hasSubscriptionAttribute = mi => mi.GetCustomAttributes(false).Any(_isSubscriptionAttribute);

            SoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            NotifyOfPropertyChange("SoftwareVersion");

            // GetType() inside SubscribeKeys returns the runtime type, so members declared on
            // derived view models are scanned too.
            SubscribeKeys(this);
        }

        public ObservableCollection<StatsDataListItem> StatData { get; set; }

        public string SoftwareVersion { get; set; }

        public string SystemTime
        {
            // Computed on every read, so it changes on screen only when a change notification is
            // raised, such as the Refresh after each poll.
            get { return DateTime.Now.ToString("HH:mm:ss"); }
        }

        /// <summary>
        /// Matching ignores surrounding spaces and case, so " Error " gives "red". A null status
        /// gives "Black", and any status not listed, such as "busy", falls through to "LawnGreen".
        /// </summary>
        public static string GetUnitStatusBackground(string status)
        {
            if (status == null) return "Black";
            status = status.Trim().ToLower();
            switch (status)
            {
                case "error":
                    return "red";
                case "idle":
                    return "Transparent";
                case "init":
                    return "Yellow";
                case "unknown":
                    return "Yellow";
            }
            return "LawnGreen";
        }

        #region statys
        /// <summary>
        /// The triggers are fields so their state carries from one poll to the next; Q is read
        /// right after CLK is assigned.
        /// </summary>
        public R_TRIG _trigGauge = new R_TRIG();
        public R_TRIG _trigAlarm = new R_TRIG();

        public R_TRIG _trigPMAStatsWarning = new R_TRIG();
        public R_TRIG _trigPMBStatsWarning = new R_TRIG();
        public R_TRIG _trigPMAStatsAlarm = new R_TRIG();
        public R_TRIG _trigPMBStatsAlarm = new R_TRIG();
        #endregion

        /// <summary>
        /// Any exception from Poll, including a failed number conversion in the stats checks, is
        /// logged and ends only that tick. Returning true each time is what the job receives from
        /// every callback.
        /// </summary>
        protected virtual bool OnTimer()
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

        public virtual void EnableTimer(bool enable)
        {
            if (enable)
                _timer.Start();
            else
                _timer.Pause();
        }

        #region Properties Subscribe
        /// <summary>
        /// Holds every key sent to PollData. Subscribe adds without a duplicate check, while
        /// SubscribeKeys checks Contains first.
        /// </summary>
        private ConcurrentBag<string> _subscribedKeys = new ConcurrentBag<string>();      
        private Func<object, bool> _isSubscriptionAttribute;
        private Func<MemberInfo, bool> _hasSubscriptionAttribute;
        /// <summary>
        /// Runs in two stages. Runtime values are fetched only when keys exist, but the stats table
        /// is queried on every tick either way.
        /// </summary>
        protected virtual void Poll()
        {
            if (_subscribedKeys.Count > 0)
            {
                var result = Singleton<QueryDataClient>.Instance.Service.PollData(_subscribedKeys);
                if (result == null)
                {
                    LOG.Error("获取RT数据失败");
                    return;
                }

                if (result.Count != _subscribedKeys.Count)
                {
                    string list = string.Empty;
                    foreach (var each in _subscribedKeys)
                    {
                        if (!result.ContainsKey(each))
                        {
                            list = list + each + "\r\n";
                        }
                    }
                }
                // Subscribed members are written on this timer thread first; change notification
                // and the after-update hook then run on the UI thread.
                InvokeBeforeUpdateProperty(result);
                UpdateValue(result);
                // Dispatcher.Invoke is synchronous, so the timer thread waits for the UI thread
                // before it starts the stats query.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    InvokePropertyChanged();
                    InvokeAfterUpdateProperty(result);
                });
            }
            string sql = "SELECT * FROM \"stats_data\" order by \"name\" ASC;";

            DataTable dt = Singleton<QueryDataClient>.Instance.Service.QueryData(sql);

            // With no table or no rows, the method returns early: existing StatData items are kept
            // and no alarm or warning checks run.
            if (dt == null || dt.Rows.Count == 0) return;

            string[]  statsDataNameUI = Array.ConvertAll(StatData.ToArray(), x => x.Name);
            List<string> removedStats = new List<string>();
            // removedStats starts as every name now shown. Each visible table row removes its own
            // name, and whatever is left is deleted after the loop.
            if (null != statsDataNameUI && statsDataNameUI.Length > 0) removedStats = statsDataNameUI.ToList();
            for (var i = 0; i < dt.Rows.Count; i++)
            {
                // A null is_visible counts as visible. A row marked not visible is skipped before
                // its name leaves removedStats, so a shown item of that name is removed. For
                // example, with A and B shown, A visible and B hidden, B is dropped.
                if (!dt.Rows[i]["is_visible"].Equals(DBNull.Value) && !Convert.ToBoolean(dt.Rows[i]["is_visible"].ToString())) continue;
                string itemName = dt.Rows[i]["name"].ToString();

                removedStats.RemoveIfContains(itemName);

                StatsDataListItem item = StatData.FirstOrDefault(x => x.Name == itemName);
                // New items start with both checks disabled. The enable_* columns read just below
                // override that in the same pass whenever they are not null.
                if (item == null)
                {
                    item = new StatsDataListItem();
                    item.Name = dt.Rows[i]["name"].ToString();
                    item.AlarmEnable = false;
                    item.WarningEnable = false;
                    item.IsVisible = true;
                    item.AlarmTextSaved = true;
                    item.WarningTextSaved = true;
                    item.AlarmValueSetPoint = dt.Rows[i]["alarm_value"].ToString();
                    item.WarningValueSetPoint = dt.Rows[i]["warning_value"].ToString();
                    StatData.Add(item);
                }


                item.Description = dt.Rows[i]["description"].ToString();
                item.Value = dt.Rows[i]["value"].ToString();
                item.Total = dt.Rows[i]["total"].ToString();
                if (!dt.Rows[i]["enable_warning"].Equals(DBNull.Value)) item.WarningEnable = Convert.ToBoolean(dt.Rows[i]["enable_warning"].ToString());
                item.WarningValue = dt.Rows[i]["warning_value"].ToString();
                if (!dt.Rows[i]["enable_alarm"].Equals(DBNull.Value)) item.AlarmEnable = Convert.ToBoolean(dt.Rows[i]["enable_alarm"].ToString());
                item.AlarmValue = dt.Rows[i]["alarm_value"].ToString();
            }

            foreach (string name in removedStats)
            {
                StatsDataListItem item = StatData.FirstOrDefault(x => x.Name == name);
                if (item != null) StatData.Remove(item);
            }

            // An operation is sent only when Q is true just after CLK is set. With AlarmEnable
            // true, AlarmValue "100" and Value "101", CLK is true. With Value "100" it is false,
            // because the count must be strictly greater. A non-numeric value makes
            // Convert.ToInt32 throw.
            foreach (var stat in StatData)
            {
                // PM Stats
                if (stat.Name == "PMA.ProcessedWaferCount")
                {
                    _trigPMAStatsAlarm.CLK = stat.AlarmEnable && Convert.ToInt32(stat.AlarmValue) < Convert.ToInt32(stat.Value);
                    if (_trigPMAStatsAlarm.Q)
                    {
                        Singleton<InvokeClient>.Instance.Service.DoOperation("System.Stats.Alarm", stat.Name);
                    }

                    _trigPMAStatsWarning.CLK = stat.WarningEnable && Convert.ToInt32(stat.WarningValue) < Convert.ToInt32(stat.Value);
                    if (_trigPMAStatsWarning.Q)
                    {
                        Singleton<InvokeClient>.Instance.Service.DoOperation("System.Stats.Warning", stat.Name);
                    }
                }
                if (stat.Name == "PMB.ProcessedWaferCount")
                {
                    _trigPMBStatsAlarm.CLK = stat.AlarmEnable && Convert.ToInt32(stat.AlarmValue) < Convert.ToInt32(stat.Value);
                    if (_trigPMBStatsAlarm.Q)
                    {
                        Singleton<InvokeClient>.Instance.Service.DoOperation("System.Stats.Alarm", stat.Name);
                    }

                    _trigPMBStatsWarning.CLK = stat.WarningEnable && Convert.ToInt32(stat.WarningValue) < Convert.ToInt32(stat.Value);
                    if (_trigPMBStatsWarning.Q)
                    {
                        Singleton<InvokeClient>.Instance.Service.DoOperation("System.Stats.Warning", stat.Name);
                    }
                }
            }
        }

        private void InvokePropertyChanged()
        {
            Refresh();
        }

        protected virtual void InvokeBeforeUpdateProperty(Dictionary<string, object> data)
        {
        }

        protected virtual void InvokeAfterUpdateProperty(Dictionary<string, object> data)
        {

        }

        /// <summary>
        /// First updates this instance's own subscribed members with bare keys. Each object held by
        /// a property tagged with SubscriptionModuleAttribute is then updated with keys prefixed by
        /// that module name.
        /// </summary>
        private void UpdateValue(Dictionary<string, object> data)
        {
            if (data == null) return;
            UpdateSubscribe(data, this);
            var subscribes = from p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                             where p.GetCustomAttribute<SubscriptionModuleAttribute>() != null
                             select p;
            foreach (var each in subscribes)
            {
                var module = each.GetCustomAttribute<SubscriptionModuleAttribute>();
                UpdateSubscribe(data, each.GetValue(this), module.Module);
            }
        }

        /// <summary>
        /// 添加要订阅的RT数据
        /// key表示RT数据的key
        /// </summary>
        /// <param name="key"></param>
        protected void Subscribe(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                _subscribedKeys.Add(key);
            }
        }

        /// <summary>
        /// Only public members are scanned. Each member contributes its attribute's ModuleKey, and
        /// the first matching attribute wins when several are present.
        /// </summary>
        public void SubscribeKeys(TimeredMainViewModel target)
        {
            var propertyQuery = from property in target.GetType().GetProperties()
                                where _hasSubscriptionAttribute(property)
                                select property;
            Parallel.ForEach(propertyQuery, property =>
            {
                var attribute = property.GetCustomAttributes(false).First(_isSubscriptionAttribute) as SubscriptionAttribute;
                var val = attribute.ModuleKey;
                if (!_subscribedKeys.Contains(val)) _subscribedKeys.Add(val);
            });

            var fieldQuery = from field in target.GetType().GetFields()
                             where _hasSubscriptionAttribute(field)
                             select field;

            Parallel.ForEach(fieldQuery, field =>
            {
                var attribute = field.GetCustomAttributes(false).First(_isSubscriptionAttribute) as SubscriptionAttribute;
                var val = attribute.ModuleKey;
                if (!_subscribedKeys.Contains(val)) _subscribedKeys.Add(val);
            });
        }

        /// <summary>
        /// A member is written only when its key, prefixed as "module.key" if a module is given, is
        /// both subscribed and present in the result. A key "Pressure" under module "PMA" needs
        /// "PMA.Pressure" in both.
        /// </summary>
        public void UpdateSubscribe(Dictionary<string, object> data, object target, string module = null)
        {
            var propertyQuery = from property in target.GetType().GetProperties()
                                where _hasSubscriptionAttribute(property)
                                select property;

            // Members are handled in parallel on pool threads, so setters run off the UI thread.
            Parallel.ForEach(propertyQuery, property =>
            {
                var attribute = property.GetCustomAttributes(false).First(_isSubscriptionAttribute) as SubscriptionAttribute;
                var val = attribute.ModuleKey;
                val = module == null ? val : $"{module}.{val}";
                if (_subscribedKeys.Contains(val) && data.ContainsKey(val))
                {
                    try
                    {
                        // Convert.ChangeType converts the raw value to the member's type. A failed
                        // conversion is logged for that key alone, and the other members still
                        // update.
                        var newVal = Convert.ChangeType(data[val], property.PropertyType);
                        var originVal = Convert.ChangeType(property.GetValue(target, null), property.PropertyType);
                        if (originVal != newVal)
                        {
                            if (property.Name == "PumpLimitSetPoint")
                                property.SetValue(target, newVal, null);
                            else
                                property.SetValue(target, newVal, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        LOG.Error("由RT返回的数据更新失败" + val, ex);
                    }
                }
            });

            var fieldQuery = from field in target.GetType().GetFields()
                             where _hasSubscriptionAttribute(field)
                             select field;

            // Fields are assigned without comparing against their current value.
            Parallel.ForEach(fieldQuery, field =>
            {
                var attribute = field.GetCustomAttributes(false).First(_isSubscriptionAttribute) as SubscriptionAttribute;
                var val = attribute.ModuleKey;
                val = module == null ? val : $"{module}.{val}";
                if (_subscribedKeys.Contains(val) && data.ContainsKey(val))
                {
                    try
                    {
                        var newVal = Convert.ChangeType(data[val], field.FieldType);
                        field.SetValue(target, newVal);
                    }
                    catch (Exception ex)
                    {
                        LOG.Error("由RT返回的数据更新失败" + val, ex);
                    }
                }
            });
        }
        #endregion
    }
}
