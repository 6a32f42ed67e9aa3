/*
 * Describes which RF calibration tables a module exposes. Each item pairs a display name with the
 * config key names of its table, its detail table and its enable flag.
 */
using System.Collections.Generic;

namespace VirgoUI.Client.Models.PMs
{
    public class CalibrationTableItem
    {
        public string DisplayName { get; set; }
        public string ItemTableScName { get; set; }
        /// <summary>
        /// Derived on each read; for example, "PM1.Rf.CalibrationTable" gives
        /// "PM1.Rf.CalibrationTableDetail".
        /// </summary>
        public string ItemTableDetailScName { get => ItemTableScName+"Detail"; }
        public string ItemEnableScName { get; set; }
    }
    public class CustomCalibration : ICalibrationTableViewModelParameter
    {
        private List<CalibrationTableItem> _items = new List<CalibrationTableItem>();
        /// <summary>
        /// The setter replaces the whole list, including the two entries built by the constructor.
        /// </summary>
        public List<CalibrationTableItem> Items { get => _items; set { _items = value; } }

        /// <summary>
        /// Builds the Source RF and Bias RF entries, in that order, with keys prefixed by the given
        /// module name.
        /// </summary>
        public CustomCalibration(string module)
        {

            _items.Add(new CalibrationTableItem()
            {
                DisplayName = "Source RF",
                ItemEnableScName = $"{module}.Rf.EnableCalibration",
                ItemTableScName = $"{module}.Rf.CalibrationTable"
            });
            _items.Add(new CalibrationTableItem()
            {
                DisplayName = "Bias RF",
                ItemEnableScName = $"{module}.BiasRf.EnableCalibration",
                ItemTableScName = $"{module}.BiasRf.CalibrationTable",

            });

        }

    }
}
