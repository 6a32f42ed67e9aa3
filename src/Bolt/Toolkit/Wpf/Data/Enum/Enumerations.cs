/*
 * Defines the wafer, door, blade and processing states used by the Bolt WPF data models; every one
 * of them is numbered implicitly from zero.
 */
using System;

namespace Bolt.Toolkit.Wpf.Data.Enum
{
    public enum WaferStatus
    {
        Empty,
        Normal,
        Crossed,
        Double,
        Unknown,
        Dummy
    }

    public enum DoorState
    {
        Unknown,
        Open,
        Close
    }

    public enum BladeStatus
    {
        Extend,
        Retract
    }

    public enum WaferProcessStatus
    {
        Idle,
        InProcess,
        Completed,
        Failed,
        Wait

    }
}
