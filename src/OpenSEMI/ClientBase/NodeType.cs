/*
 * Collects shared client enums and one small interface for a system name. Most enums rely on
 * implicit numbering from zero. A few set explicit values, and a final EFEM type enum sits in
 * another namespace.
 */
using System;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// MAX_PAGE takes the value 3, one past PAGE3.
    /// </summary>
    public enum PageID { PAGE1, PAGE2, PAGE3, MAX_PAGE };
    public enum UserMode { None, Normal, Lock, Logoff, Exit, Shutdown, Breakdown };
    public enum ModuleID { LP1, LP2, LP3, LP4, PM1, PM2, PM3, PM4, Buffer1, Buffer2, Buffer3, Buffer4 };
    /// <summary>
    /// Values start at 1, so a zero value matches no named member.
    /// </summary>
    public enum MenuPermissionEnum { MP_NONE = 1, MP_READ = 2, MP_READ_WRITE = 3 };

    public interface ISupportMultipleSystem
    {
        string SystemName { get; set; }
    }

    public enum CtrlMode { VIEW, EDIT };
    public enum ServiceState { Normal, Shutdown, Fault, Disconnect }

    /// <summary>
    /// Same names and numbers, 0 to 5, as the Bolt WaferStatus, so an int cast between the two maps
    /// each member to its namesake.
    /// </summary>
    public enum WaferStatus
    {
        /// <summary>
        /// 無片
        /// </summary>
        Empty = 0,
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 片子打滑
        /// </summary>
        Crossed = 2,
        /// <summary>
        /// 雙片
        /// </summary>
        Double = 3,
        /// <summary>
        /// 不識別
        /// </summary>
        Unknown = 4,
        /// <summary>
        /// 假片
        /// </summary>
        Dummy = 5

    }

    /// <summary>
    /// Each button is its own bit, so sets combine with the OR operator; for example, Yes plus No
    /// is 33, and either is tested with HasFlag.
    /// </summary>
    [Flags]
    public enum DialogButton
    {
        Yes = 1,
        OK = 2,
        Continue = 4,
        Transfer = 8,
        Restart = 16,
        No = 32,
        Cancel = 64
    }

    public enum DialogType
    {
        INFO = 0,
        WARNING,
        ERROR,
        CONFIRM
    }

    public enum MESSAGE
    {
        MSG_NONE = 0,

    };
    public enum AuthorizeResult
    {
        /// <summary>
        /// None is -1 and 0 is unused, so default(AuthorizeResult) matches no named member.
        /// </summary>
        None = -1,
        WrongPwd = 1,
        HasLogin = 2,
        NoMatchRole = 3,
        NoSession = 4,
        NoMatchUser = 5
    };
}

namespace VirgoUI.Client.Models.Operate
{
    /// <summary>
    /// JetEfem follows FutureEfem and so equals 2.
    /// </summary>
    public enum EfemType { FutureEfem = 1, JetEfem };
}
