using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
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
