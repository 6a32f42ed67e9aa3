namespace Torrozo.Sorter.Common
{
    /// <summary>
    /// Whether a cassette sits on a load port.
    /// </summary>
    public enum LoadportCassetteState
    {
        Unknown,
        Absent,
        Normal,
    }

    public enum FoupDoorState
    {
        Unknown,
        Open,
        Close,
    }

    /// <summary>
    /// The EFEM's cassette door.
    /// </summary>
    public enum LidState
    {
        Unknown,
        LidOpen,
        LidClose,
    }
}
