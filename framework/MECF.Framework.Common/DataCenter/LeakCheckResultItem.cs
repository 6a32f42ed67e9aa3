/*
 * Carries one leak check result to the client: when and in which mode it ran, how long, its begin
 * and end pressures, the rate and a status. GetHistoryLeakCheck returns lists of these.
 */
using System;
using System.Runtime.Serialization;

namespace MECF.Framework.Common.DataCenter
{
    /// <summary>
    /// One leak check of a chamber, from leak_check_data.
    /// </summary>
    [DataContract]
    public class LeakCheckResultItem
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public DateTime CheckDate { get; set; }
        [DataMember] public string Mode { get; set; }
        [DataMember] public int LeakCheckTime { get; set; }
        [DataMember] public double BeginPressure { get; set; }
        [DataMember] public double EndPressure { get; set; }
        [DataMember] public double LeakRate { get; set; }
        [DataMember] public string Status { get; set; }
    }
}
