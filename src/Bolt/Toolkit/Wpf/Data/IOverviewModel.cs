/*
 * Describes the bindable state of an overview: wafer and station name for two chambers and two
 * buffers, door states for both chambers and two load locks, and whether each of two FOUPs is
 * present. It also inherits the two wafer commands from IWaferCommandModel.
 */
using Torrozo.Core.RT.Log;
using Torrozo.Core.UI.ControlDataContext;
using Torrozo.Core.Util;
using Bolt.Toolkit.Wpf.Data.Enum;

namespace Bolt.Toolkit.Wpf.Data
{
    public interface IOverviewModel : IWaferCommandModel
    {
        WaferData Chamber1Wafer { get; set; }

        WaferData Chamber2Wafer { get; set; }

        WaferData Buffer1Wafer { get; set; }

        WaferData Buffer2Wafer { get; set; }

        string Chamber1Station { get; set; }

        string Chamber2Station { get; set; }

        string Buffer1Station { get; set; }

        string Buffer2Station { get; set; }

        /// <summary>
        /// Doors use the Bolt DoorState, where Unknown is the zero default until a value is set.
        /// </summary>
        DoorState Chamber1DoorState { get; set; }

        DoorState Chamber2DoorState { get; set; }

        DoorState LoadLock1DoorState { get; set; }

        DoorState LoadLock2DoorState { get; set; }

        bool Foup1Present { get; set; }
        bool Foup2Present { get; set; }
    }
}
