using System.Runtime.Serialization;

namespace MECF.Framework.Common.CommonData
{
    /// <summary>
    /// A robot's current move, for the robot animation.
    /// </summary>
    [DataContract]
    public class RobotMoveInfo
    {
    }
}
