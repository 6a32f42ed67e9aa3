using MECF.Framework.Common.CommonData;

namespace Aitex.Core.UI.View.Smart
{
    /// <summary>
    /// The chart line of one data item of a run, keeping its latest samples up to a capacity.
    /// </summary>
    public class SmartDataLine : ChartDataLine
    {
        public SmartDataLine(string displayName, string uniqueId, int capacity) : base(uniqueId)
        {
            DisplayName = displayName;
            Capacity = capacity;
        }

        public string DisplayName { get; private set; }

        /// <summary>
        /// The data ID of the item.
        /// </summary>
        public string UniqueId
        {
            get { return DataName; }
        }
    }
}
