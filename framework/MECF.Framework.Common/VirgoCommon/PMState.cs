namespace VirgoCommon
{
    /// <summary>
    /// The state of a process module's state machine.
    /// </summary>
    public enum PMState
    {
        Init,
        Idle,
        Homing,
        LeakCheck,
        Processing,
        Cleaning,
        Error,
        Fault,
        IDLE,
        UNKNOWN,
    }

    public enum LeakCheckMode
    {
        ChamberAndGasLine,
        ChamberAndGasLine2,
        ChamberAndGasLineAndFAC,
    }

    /// <summary>
    /// The data keys of a process module, below the module's name.
    /// </summary>
    public static class StateData
    {
        public const string PMState = "FsmStateValue";
    }

    public static class VirgoDevice
    {
        public const string ProcessGauge = "ProcessGauge.DeviceData";
        public const string PressureGauge = "PressureGauge.DeviceData";
        public const string ForelineGauge = "ForelineGauge.DeviceData";
    }
}
