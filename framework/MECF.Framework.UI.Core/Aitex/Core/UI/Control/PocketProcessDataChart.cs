using System.Windows.Controls;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;

namespace Aitex.Core.UI.Control
{
    /// <summary>
    /// The chart of a recipe run's process data: it shows the RenderableSeries and Annotations of
    /// its DataContext against time.
    /// </summary>
    public class PocketProcessDataChart : UserControl
    {
        public PocketProcessDataChart()
        {
            var surface = new SciChartSurface { XAxis = new NumericAxis(), YAxis = new NumericAxis() };
            surface.SetBinding(SciChartSurface.RenderableSeriesProperty, "RenderableSeries");
            surface.SetBinding(SciChartSurface.AnnotationsProperty, "Annotations");
            Content = surface;
        }
    }
}
