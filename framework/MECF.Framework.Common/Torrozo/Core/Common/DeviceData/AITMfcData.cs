using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// An MFC's state.
    /// </summary>
    [DataContract]
    public class AITMfcData
    {
    }

    /// <summary>
    /// A valve's state.
    /// </summary>
    [DataContract]
    public class AITValveData
    {
    }
}
