/*
 * Answers the query contract from the shared RtState. Config, data and IO reads lock the state,
 * but the SQL and history queries go to the state's database without that lock. The config tree
 * splits each key on dots into nested Section elements, so "PM1.Heater.Temp" becomes Section PM1,
 * then Section Heater, then Item Temp. GetHistoryData passes on only the keys and the run ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.ControlDataContext;
using Torrozo.Core.RT.Event;
using MECF.Framework.Common.DataCenter;

namespace RtStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class QueryDataService : IQueryDataService
    {
        private readonly RtState _state;

        public QueryDataService(RtState state)
        {
            _state = state;
        }

        public object GetConfig(string key)
        {
            lock (_state)
                return _state.Config.TryGetValue(key, out var value) ? value : null;
        }

        public string GetConfigTree()
        {
            var root = new XElement("Config");
            lock (_state)
                foreach (var config in _state.Config.OrderBy(c => c.Key))
                {
                    var parts = config.Key.Split('.');
                    var section = root;
                    foreach (var part in parts.Take(parts.Length - 1))
                    {
                        var sub = section.Elements("Section").FirstOrDefault(e => (string)e.Attribute("Name") == part);
                        if (sub == null)
                            section.Add(sub = new XElement("Section", new XAttribute("Name", part)));
                        section = sub;
                    }
                    section.Add(new XElement("Item", new XAttribute("Name", parts.Last()), new XAttribute("Type", TypeName(config.Value)), new XAttribute("Value", config.Value ?? "")));
                }
            return root.ToString();
        }

        private static string TypeName(object value)
        {
            return value is bool ? "Bool" : value is int ? "Int" : value is double || value is float ? "Double" : "String";
        }

        /// <summary>
        /// A data value; "IO.name" is the value of that digital IO point, "IO32.name" of that
        /// analog one.
        /// </summary>
        public object GetData(string key)
        {
            lock (_state)
            {
                if (key.StartsWith("IO.") || key.StartsWith("IO32."))
                {
                    var io = _state.IoItems.FirstOrDefault(i => i.Name == key.Substring(key.IndexOf('.') + 1));
                    return io == null ? null : key.StartsWith("IO32.") ? (object)(float)io.ShortValue : io.BoolValue;
                }
                return _state.Data.TryGetValue(key, out var value) ? value : null;
            }
        }

        public Dictionary<string, object> PollData(IEnumerable<string> keys)
        {
            return keys.Distinct().ToDictionary(key => key, GetData);
        }

        public DataTable QueryData(string sql)
        {
            return _state.Database.QueryData(sql);
        }

        public DataTable QueryData(string sql, params object[] parameters)
        {
            return _state.Database.QueryData(sql, parameters);
        }

        public List<LeakCheckResultItem> GetHistoryLeakCheck(string module)
        {
            return _state.Database.QueryData("SELECT * FROM leak_check_data WHERE module = @p0 ORDER BY check_date DESC", module)
                .Rows.Cast<DataRow>().Select(r => new LeakCheckResultItem
                {
                    Id = r.Field<string>("id"),
                    CheckDate = r.Field<DateTime>("check_date"),
                    Mode = r.Field<string>("mode"),
                    LeakCheckTime = r.Field<int>("leak_check_time"),
                    BeginPressure = r.Field<double>("begin_pressure"),
                    EndPressure = r.Field<double>("end_pressure"),
                    LeakRate = r.Field<double>("leak_rate"),
                    Status = r.Field<string>("status"),
                }).ToList();
        }

        public List<HistoryProcessData> QueryDBProcess(string sql)
        {
            return _state.Database.QueryData(sql).Rows.Cast<DataRow>().Select(r => new HistoryProcessData
            {
                Guid = r.Field<string>("guid"),
                WaferDataGuid = r.Field<string>("wafer_data_guid"),
                ProcessIn = r.Field<string>("process_in"),
                RecipeName = r.Field<string>("recipe_name"),
                ProcessStatus = r.Field<string>("process_status"),
                SlotId = r.Field<int?>("slot_id"),
                LotId = r.Field<string>("lot_id"),
                ProcessBeginTime = r.Field<DateTime?>("process_begin_time"),
                ProcessEndTime = r.Field<DateTime?>("process_end_time"),
            }).ToList();
        }

        public List<HistoryCarrierData> QueryDBCarrier(string sql)
        {
            return _state.Database.QueryData(sql).Rows.Cast<DataRow>().Select(r => new HistoryCarrierData
            {
                Guid = r.Field<string>("guid"),
                CarrierId = r.Field<string>("carrier_id"),
                Station = r.Field<string>("station"),
                LoadTime = r.Field<DateTime?>("load_time"),
                UnloadTime = r.Field<DateTime?>("unload_time"),
            }).ToList();
        }

        public List<EventItem> QueryDBEvent(DateTime begin, DateTime end)
        {
            return _state.Database.QueryData("SELECT * FROM event_data WHERE occur_time >= @p0 AND occur_time <= @p1 ORDER BY occur_time, id", begin, end)
                .Rows.Cast<DataRow>().Select(r => new EventItem
                {
                    Id = r.Field<int>("id"),
                    OccuringTime = r.Field<DateTime>("occur_time"),
                    Type = (EventType)Enum.Parse(typeof(EventType), r.Field<string>("event_type")),
                    Level = (EventLevel)Enum.Parse(typeof(EventLevel), r.Field<string>("level")),
                    Description = r.Field<string>("description"),
                    Explaination = r.Field<string>("explaination"),
                }).ToList();
        }

        public Dictionary<string, object> PollConfig(IEnumerable<string> keys)
        {
            return keys.Distinct().ToDictionary(key => key, GetConfig);
        }

        public List<HistoryDataItem> GetHistoryData(List<string> keys, string recipeRunGuid, string module)
        {
            return _state.Database.GetHistoryData(keys, recipeRunGuid);
        }
    }
}
