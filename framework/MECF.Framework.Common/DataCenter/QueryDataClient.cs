using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.ControlDataContext;
using Torrozo.Core.RT.Event;
using MECF.Framework.Common.IOCore;
using Torrozo.Core.WCF;

namespace MECF.Framework.Common.DataCenter
{
    [ServiceContract]
    [ServiceKnownType(typeof(Torrozo.Core.Common.WaferInfo[]))]
    [ServiceKnownType(typeof(List<NotifiableIoItem>))]
    [ServiceKnownType(typeof(Torrozo.Core.Common.DeviceData.AITRfData))]
    [ServiceKnownType(typeof(Torrozo.Core.Common.DeviceData.AITSignalTowerData))]
    [ServiceKnownType(typeof(Torrozo.Core.Common.DeviceData.AITPressureMeterData))]
    [ServiceKnownType(typeof(Torrozo.Core.Common.DeviceData.AITCylinderData))]
    [ServiceKnownType(typeof(List<string>))]
    [ServiceKnownType(typeof(List<Torrozo.Core.RT.Event.EventItem>))]
    [ServiceKnownType(typeof(Torrozo.Sorter.Common.LoadportCassetteState))]
    [ServiceKnownType(typeof(Torrozo.Sorter.Common.FoupDoorState))]
    [ServiceKnownType(typeof(Torrozo.Sorter.Common.LidState))]
    [ServiceKnownType(typeof(CommonData.RobotMoveInfo))]
    public interface IQueryDataService
    {
        [OperationContract]
        object GetConfig(string key);

        /// <summary>
        /// The RT's config as XML: nested Section elements (Name) holding Item elements (Name,
        /// Type as a DataType name, Value).
        /// </summary>
        [OperationContract]
        string GetConfigTree();

        [OperationContract]
        object GetData(string key);

        [OperationContract]
        Dictionary<string, object> PollData(IEnumerable<string> keys);

        /// <summary>
        /// Runs a query on the RT's history database.
        /// </summary>
        [OperationContract]
        DataTable QueryData(string sql);

        /// <summary>
        /// Runs a query whose values are handed as parameters @p0, @p1, ...
        /// </summary>
        [OperationContract(Name = "QueryDataWithParameters")]
        DataTable QueryData(string sql, params object[] parameters);

        /// <summary>
        /// The leak checks of the module, newest first.
        /// </summary>
        [OperationContract]
        List<LeakCheckResultItem> GetHistoryLeakCheck(string module);

        /// <summary>
        /// The samples of these data items during a recipe run.
        /// </summary>
        [OperationContract]
        List<HistoryDataItem> GetHistoryData(List<string> keys, string recipeRunGuid, string module);

        /// <summary>
        /// The process_data rows that the query selects.
        /// </summary>
        [OperationContract]
        List<HistoryProcessData> QueryDBProcess(string sql);

        /// <summary>
        /// The carrier_data rows that the query selects.
        /// </summary>
        [OperationContract]
        List<HistoryCarrierData> QueryDBCarrier(string sql);

        /// <summary>
        /// The events recorded between the two times, oldest first.
        /// </summary>
        [OperationContract]
        List<EventItem> QueryDBEvent(DateTime begin, DateTime end);

        [OperationContract]
        Dictionary<string, object> PollConfig(IEnumerable<string> keys);
    }

    public class QueryDataClient : RtClient<QueryDataClient, IQueryDataService>
    {
        public QueryDataClient() : base("QueryDataService")
        {
        }
    }
}
