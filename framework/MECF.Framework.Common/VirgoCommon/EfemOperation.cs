namespace VirgoCommon
{
    /// <summary>
    /// EFEM and load port commands; the name is the operation sent to the RT after the module.
    /// </summary>
    public enum EfemOperation
    {
        Home,
        Map,
        BuzzerOff,
        Align,
        Lift,
        ClearError,
        Abort,
        Pick,
        Place,
        Extend,
        Retract,
        Mapping,
        Grip,
    }
}
