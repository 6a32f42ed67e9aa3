using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Caliburn.Micro;
using SciChart.Charting.Visuals.RenderableSeries;

namespace MECF.Framework.Common.CommonData
{
    /// <summary>
    /// A named chart line of (x, y) points, x being a time or a number.
    /// </summary>
    public class ChartDataLine : PropertyChangedBase, IRenderableSeries
    {
        private readonly List<Tuple<IComparable, double>> _points = new List<Tuple<IComparable, double>>();
        private bool _isVisible = true;
        private Color _stroke = Colors.Blue;

        public ChartDataLine(string dataName)
        {
            DataName = dataName;
        }

        public ChartDataLine(string dataSource, string dataName, Color lineColor) : this(dataName)
        {
            DataSource = dataSource;
            _stroke = lineColor;
        }

        public string DataName { get; private set; }

        /// <summary>
        /// Where the data comes from, such as the recipe of the run.
        /// </summary>
        public string DataSource { get; set; }

        /// <summary>
        /// The points whose x is a time.
        /// </summary>
        public IEnumerable<Tuple<DateTime, double>> Points
        {
            get { return _points.Where(p => p.Item1 is DateTime).Select(p => Tuple.Create((DateTime)p.Item1, p.Item2)); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; NotifyOfPropertyChange("IsVisible"); }
        }

        public Color Stroke
        {
            get { return _stroke; }
            set { _stroke = value; NotifyOfPropertyChange("Stroke"); }
        }

        /// <summary>
        /// The most points that the line keeps; the oldest go first.
        /// </summary>
        protected int Capacity { get; set; } = int.MaxValue;

        public void Append(DateTime x, double y)
        {
            Add(x, y);
        }

        public void Append(double x, double y)
        {
            Add(x, y);
        }

        private void Add(IComparable x, double y)
        {
            _points.Add(Tuple.Create(x, y));
            if (_points.Count > Capacity)
                _points.RemoveAt(0);
        }
    }
}
