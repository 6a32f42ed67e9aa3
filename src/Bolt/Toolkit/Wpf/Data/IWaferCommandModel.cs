/*
 * Gives views two bindable commands, one to create or delete a wafer and one to move a wafer; both
 * the overview and robot models inherit them.
 */
using Torrozo.Core.UI.ControlDataContext;
using Torrozo.Core.Util;
using Bolt.Toolkit.Wpf.Data.Enum;
using System.Windows.Input;

namespace Bolt.Toolkit.Wpf.Data
{
    public interface IWaferCommandModel
    {
        ICommand CreateDeleteWaferCommand { get; set; }

        ICommand MoveWaferCommand { get; set; }
    }
}
