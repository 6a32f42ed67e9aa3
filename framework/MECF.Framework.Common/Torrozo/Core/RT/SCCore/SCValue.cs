namespace Torrozo.Core.RT.SCCore
{
    /// <summary>
    /// The system config values of a page.
    /// </summary>
    public class SCValue
    {
    }
}
