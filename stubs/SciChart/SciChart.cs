/*
 * A stand-in for the SciChart chart library, which no registry serves: the chart surface, axes,
 * series, annotations and modifiers that the program names, as plain WPF elements and data
 * holders. It keeps what is set on it and draws nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.Axes")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.Annotations")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.RenderableSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.ChartModifiers")]

namespace SciChart.Data.Model
{
    public interface IRange
    {
        IComparable Min { get; }
        IComparable Max { get; }
    }

    public class DateRange : IRange
    {
        public DateRange(DateTime min, DateTime max)
        {
            Min = min;
            Max = max;
        }

        public IComparable Min { get; private set; }
        public IComparable Max { get; private set; }
    }

    public class DoubleRange : IRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public IComparable Min { get; private set; }
        public IComparable Max { get; private set; }
    }
}

namespace SciChart.Core.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEachDo<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        public static void RemoveIfContains<T>(this IList<T> list, T item)
        {
            if (list.Contains(item))
                list.Remove(item);
        }

        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            using (var e = source.GetEnumerator())
                return !e.MoveNext();
        }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    public interface IRenderableSeries
    {
        bool IsVisible { get; set; }
        Color Stroke { get; set; }
    }
}

namespace SciChart.Charting.Visuals.Axes
{
    public enum AutoRange
    {
        Once,
        Always,
        Never,
    }

    public interface IAxis
    {
    }

    public class NumericAxis : FrameworkElement, IAxis
    {
        public string AxisTitle { get; set; }
    }
}

namespace SciChart.Charting.Visuals.Annotations
{
    public enum LabelPlacement
    {
        Axis,
    }

    public interface IAnnotation
    {
    }

    public class AnnotationCollection : ObservableCollection<IAnnotation>
    {
    }

    public class AnnotationLabel
    {
        public LabelPlacement LabelPlacement { get; set; }
        public double FontSize { get; set; }
        public double RotationAngle { get; set; }
        public Brush Foreground { get; set; }
        public string Text { get; set; }
    }

    public class TextAnnotation : FrameworkElement, IAnnotation
    {
        public string Text { get; set; }
        public IComparable X1 { get; set; }
        public IComparable Y1 { get; set; }
    }

    public class VerticalLineAnnotation : FrameworkElement, IAnnotation
    {
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public IComparable X1 { get; set; }
        public bool IsEditable { get; set; }
        public ObservableCollection<AnnotationLabel> AnnotationLabels { get; set; }
    }
}

namespace SciChart.Charting.ChartModifiers
{
    public interface IChartModifier
    {
    }

    public enum ClipMode
    {
        None,
    }

    public enum ExecuteOn
    {
        MouseLeftButton,
    }

    public enum SourceMode
    {
        AllVisibleSeries,
    }

    public class ChartModifierBase : FrameworkElement, IChartModifier
    {
    }

    [ContentProperty("ChildModifiers")]
    public class ModifierGroup : ChartModifierBase
    {
        public ModifierGroup()
        {
            ChildModifiers = new ObservableCollection<IChartModifier>();
        }

        public ModifierGroup(params IChartModifier[] childModifiers)
        {
            ChildModifiers = new ObservableCollection<IChartModifier>(childModifiers);
        }

        public ObservableCollection<IChartModifier> ChildModifiers { get; private set; }
    }

    public class RubberBandXyZoomModifier : ChartModifierBase
    {
        public bool IsAnimated { get; set; }
        public bool IsXAxisOnly { get; set; }
        public bool ZoomExtentsY { get; set; }
    }

    public class ZoomExtentsModifier : ChartModifierBase
    {
    }

    public class ZoomPanModifier : ChartModifierBase
    {
        public ClipMode ClipModeX { get; set; }
        public ExecuteOn ExecuteOn { get; set; }
    }

    public class RolloverModifier : ChartModifierBase
    {
        public bool DrawVerticalLine { get; set; }
        public bool ReceiveHandledEvents { get; set; }
        public bool UseInterpolation { get; set; }
        public SourceMode SourceMode { get; set; }
    }

    public class MouseWheelZoomModifier : ChartModifierBase
    {
    }

    public class LegendModifier : ChartModifierBase
    {
        public System.Windows.Controls.Orientation Orientation { get; set; }
        public bool ShowCheckboxes { get; set; }
        public bool ShowSeriesMarkers { get; set; }
    }
}

namespace SciChart.Charting.Visuals
{
    /// <summary>
    /// The chart: it holds its series, axes, annotations and modifier, and draws nothing.
    /// </summary>
    public class SciChartSurface : FrameworkElement
    {
        public static readonly DependencyProperty RenderableSeriesProperty = DependencyProperty.Register(
            "RenderableSeries", typeof(ObservableCollection<IRenderableSeries>), typeof(SciChartSurface));

        public static readonly DependencyProperty AnnotationsProperty = DependencyProperty.Register(
            "Annotations", typeof(AnnotationCollection), typeof(SciChartSurface));

        public SciChartSurface()
        {
            Annotations = new AnnotationCollection();
        }

        public ObservableCollection<IRenderableSeries> RenderableSeries
        {
            get { return (ObservableCollection<IRenderableSeries>)GetValue(RenderableSeriesProperty); }
            set { SetValue(RenderableSeriesProperty, value); }
        }

        public AnnotationCollection Annotations
        {
            get { return (AnnotationCollection)GetValue(AnnotationsProperty); }
            set { SetValue(AnnotationsProperty, value); }
        }

        /// <summary>
        /// In this stub these three are plain CLR properties, while SciChart registers XAxis, YAxis
        /// and ChartModifier as dependency properties, so a XAML binding on them fails here.
        /// </summary>
        public IAxis XAxis { get; set; }
        public IAxis YAxis { get; set; }
        public IChartModifier ChartModifier { get; set; }
    }
}
