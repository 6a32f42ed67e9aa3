namespace MECF.Framework.Common
{
    /// <summary>
    /// The factory host link (SECS/GEM) communication state.
    /// </summary>
    public enum CommunicationState
    {
        Disabled,
        Enabled,
        EnabledNotCommunicating,
        EnabledCommunicating,
        WaitCRA,
        WaitDelay,
        WaitCRFromHost,
    }

    /// <summary>
    /// The factory host link control state.
    /// </summary>
    public enum ControlState
    {
        Unknown,
        EquipmentOffline,
        AttemptOnline,
        HostOffline,
        OnlineLocal,
        OnlineRemote,
    }
}
