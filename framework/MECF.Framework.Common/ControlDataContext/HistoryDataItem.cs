using System;
using System.Runtime.Serialization;

namespace MECF.Framework.Common.ControlDataContext
{
    /// <summary>
    /// One sample of one data item of a recipe run.
    /// </summary>
    [DataContract]
    public class HistoryDataItem
    {
        [DataMember]
        public DateTime dateTime { get; set; }

        [DataMember]
        public string dbName { get; set; }

        [DataMember]
        public double value { get; set; }
    }
}
