/*
 * Exposes a settable list of calibration table items as a parameter for a calibration table view
 * model.
 */
using Torrozo.Core.Util;
using System.Collections.Generic;
using MECF.Framework.Common.DataCenter;

namespace VirgoUI.Client.Models.PMs
{
    public interface ICalibrationTableViewModelParameter
    {
       List<CalibrationTableItem> Items { get; set; }
    }
}
