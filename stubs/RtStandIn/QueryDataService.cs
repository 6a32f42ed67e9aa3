using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using MECF.Framework.Common.ControlDataContext;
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

        public object GetData(string key)
        {
            lock (_state)
                return _state.Data.TryGetValue(key, out var value) ? value : null;
        }

        public Dictionary<string, object> PollData(IEnumerable<string> keys)
        {
            return keys.Distinct().ToDictionary(key => key, GetData);
        }

        public DataTable QueryData(string sql)
        {
            return _state.Database.QueryData(sql);
        }

        public List<HistoryDataItem> GetHistoryData(List<string> keys, string recipeRunGuid, string module)
        {
            return _state.Database.GetHistoryData(keys, recipeRunGuid);
        }
    }
}
