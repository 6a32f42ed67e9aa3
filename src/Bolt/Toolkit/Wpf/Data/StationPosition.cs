namespace Bolt.Toolkit.Wpf.Data
{
    public class RobotPosition
    {
        public int X;
        public int Z;
        public int Root;
        public int Arm;
        public int Hand;
    }

    public class StationPosition
    {
        public RobotPosition StartPosition;
        public RobotPosition EndPosition;
    }
}
