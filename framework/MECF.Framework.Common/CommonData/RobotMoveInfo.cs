using System.Runtime.Serialization;

namespace MECF.Framework.Common.CommonData
{
    public enum RobotAction
    {
        None,
        Pick,
        Place,
        Move,
        MoveToLoc,
        DoNothing,
    }

    public enum RobotArm
    {
        ArmA,
        ArmB,
        Both,
        AB,
    }

    /// <summary>
    /// A robot's current move, for the robot animation: the target ("ArmA.LP1"), the action and
    /// the arm.
    /// </summary>
    [DataContract]
    public class RobotMoveInfo
    {
        [DataMember]
        public string BladeTarget { get; set; }

        [DataMember]
        public RobotAction Action { get; set; }

        [DataMember]
        public RobotArm ArmTarget { get; set; }
    }
}
