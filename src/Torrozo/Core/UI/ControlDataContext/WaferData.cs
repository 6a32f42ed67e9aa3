namespace Torrozo.Core.UI.ControlDataContext
{
    /// <summary>
    /// A wafer as the overview and robot controls show it.
    /// </summary>
    public class WaferData
    {
    }
}
