/*
 * Describes bindable robot state: a station name, the wafer carried, move info and a read-only
 * dictionary of station positions keyed by string, plus the inherited wafer commands.
 */
using Torrozo.Core.UI.ControlDataContext;
using Torrozo.Core.Util;
using MECF.Framework.Common.CommonData;
using System.Collections.Generic;
using System.Windows;
using Bolt.Toolkit.Wpf.Data.Enum;

namespace Bolt.Toolkit.Wpf.Data
{
    public interface IRobotModel : IWaferCommandModel
    {
        string RobotStation { get; set; }
        WaferData RobotWafer { get; set; }

        RobotMoveInfo MoveInfo { get; set; }

        Dictionary<string, StationPosition> StationPosition { get; }
    }
}
