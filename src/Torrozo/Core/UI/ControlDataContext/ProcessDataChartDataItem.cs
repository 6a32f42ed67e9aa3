using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Aitex.Core.UI.View.Smart;
using Caliburn.Micro;
using MECF.Framework.Common.ControlDataContext;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.RenderableSeries;

namespace Torrozo.Core.UI.ControlDataContext
{
    /// <summary>
    /// What the chart of a recipe run shows: a line for each data item and the step lines.
    /// </summary>
    public class ProcessDataChartDataItem : PropertyChangedBase
    {
        private readonly int _capacity;
        private AnnotationCollection _annotations = new AnnotationCollection();

        /// <param name="capacity">The most samples that a line keeps.</param>
        public ProcessDataChartDataItem(int capacity)
        {
            _capacity = capacity;
            RenderableSeries = new ObservableCollection<IRenderableSeries>();
        }

        public ObservableCollection<IRenderableSeries> RenderableSeries { get; private set; }

        public AnnotationCollection Annotations
        {
            get { return _annotations; }
            set { _annotations = value; NotifyOfPropertyChange("Annotations"); }
        }

        public string RecipeName { get; private set; }

        public void ClearData()
        {
            RenderableSeries.Clear();
            Annotations = new AnnotationCollection();
        }

        /// <summary>
        /// One line for each data item, by data ID, named by the first part of its value.
        /// </summary>
        public void UpdateColumns(Dictionary<string, Tuple<string, string, bool>> columns)
        {
            ClearData();
            foreach (var column in columns)
                RenderableSeries.Add(new SmartDataLine(column.Value.Item1, column.Key, _capacity));
        }

        public void SetInfo(string recipeName)
        {
            RecipeName = recipeName;
            NotifyOfPropertyChange("RecipeName");
        }

        /// <summary>
        /// Adds each sample to the line of its data item.
        /// </summary>
        public void UpdateData(List<HistoryDataItem> data)
        {
            var lines = RenderableSeries.OfType<SmartDataLine>().ToDictionary(l => l.UniqueId);
            foreach (var item in data ?? new List<HistoryDataItem>())
                if (lines.TryGetValue(item.dbName, out var line))
                    line.Append(item.dateTime, item.value);
        }
    }
}
