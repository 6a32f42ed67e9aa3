using System.Collections.Generic;
using System.ServiceModel;
using MECF.Framework.Common.IOCore;
using Torrozo.Core.WCF;

namespace MECF.Framework.Common.DataCenter
{
    [ServiceContract]
    public interface IQueryDataService
    {
        [OperationContract]
        object GetConfig(string key);

        [OperationContract]
        [ServiceKnownType(typeof(Torrozo.Core.Common.WaferInfo[]))]
        [ServiceKnownType(typeof(List<NotifiableIoItem>))]
        object GetData(string key);

        [OperationContract]
        [ServiceKnownType(typeof(Torrozo.Core.Common.WaferInfo[]))]
        [ServiceKnownType(typeof(List<NotifiableIoItem>))]
        Dictionary<string, object> PollData(IEnumerable<string> keys);
    }

    public class QueryDataClient : RtClient<QueryDataClient, IQueryDataService>
    {
        public QueryDataClient() : base("QueryDataService")
        {
        }
    }
}
