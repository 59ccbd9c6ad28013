// Stands in for Telerik UI for WPF's charts: they hold their axes, series and points, and lay out
// as plain controls, but nothing is drawn (a chart renderer is not rebuilt).
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Telerik.Charting;
using Telerik.Windows.Controls.ChartView;

namespace Telerik.Charting
{
    public class ScatterDataPoint
    {
        public double XValue { get; set; }

        public double YValue { get; set; }
    }

    public class XyzDataPoint3D
    {
        public double XValue { get; set; }

        public double YValue { get; set; }

        public double ZValue { get; set; }
    }

    public class SurfaceDataPoint3D : XyzDataPoint3D
    {
    }
}

namespace Telerik.Windows.Controls
{
    [ContentProperty(nameof(Series))]
    public class RadCartesianChart : Control
    {
        public LinearAxis HorizontalAxis { get; set; }

        public LinearAxis VerticalAxis { get; set; }

        public Collection<CartesianSeries> Series { get; } = new Collection<CartesianSeries>();
    }

    public class RadCartesianChart3D : Control
    {
        public LinearAxis3D XAxis { get; set; }

        public LinearAxis3D YAxis { get; set; }

        public LinearAxis3D ZAxis { get; set; }

        public Collection<FrameworkElement> Series { get; } = new Collection<FrameworkElement>();

        public Collection<Chart3DCameraBehavior> Behaviors { get; } = new Collection<Chart3DCameraBehavior>();
    }
}

namespace Telerik.Windows.Controls.ChartView
{
    public class LinearAxis : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(object), typeof(LinearAxis));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(LinearAxis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(LinearAxis), new PropertyMetadata(double.NaN));

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
    }

    public class LinearAxis3D : LinearAxis
    {
    }

    /// <summary>
    /// A series of points, given as DataPoints or through ItemsSource and the value bindings (the
    /// names of the items' properties).
    /// </summary>
    public class PointSeries<TDataPoint> : FrameworkElement
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(PointSeries<TDataPoint>));

        public Collection<TDataPoint> DataPoints { get; } = new Collection<TDataPoint>();

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string XValueBinding { get; set; }

        public string YValueBinding { get; set; }
    }

    public class CartesianSeries : PointSeries<ScatterDataPoint>
    {
    }

    public class ScatterAreaSeries : CartesianSeries
    {
    }

    public class ScatterPointSeries : CartesianSeries
    {
    }

    public class ScatterLineSeries : CartesianSeries
    {
        public Brush Stroke { get; set; }

        public Style StrokeShapeStyle { get; set; }
    }

    public class SurfaceSeries3D : PointSeries<SurfaceDataPoint3D>
    {
    }

    public class PointSeries3D : PointSeries<XyzDataPoint3D>
    {
        public string ZValueBinding { get; set; }
    }

    public class LineSeries3D : PointSeries<XyzDataPoint3D>
    {
        public Material DefaultLineVisualMaterial { get; set; }
    }

    /// <summary>
    /// Where the 3D chart's camera stands: two angles in degrees and a distance.
    /// </summary>
    public class Chart3DCameraBehavior
    {
        /// <summary>
        /// The stub only keeps these values and adds no mouse handling, unlike Telerik's behavior,
        /// where dragging rotates the camera and the mouse wheel zooms.
        /// </summary>
        public double FirstAngle { get; set; }

        public double SecondAngle { get; set; }

        public double Distance { get; set; }
    }
}

namespace Telerik.Windows.Controls.Legend
{
    public class LegendItem
    {
        public Brush MarkerFill { get; set; }

        public string Title { get; set; }
    }
}

namespace Telerik.Windows.Controls
{
    public class RadLegend : ItemsControl
    {
        public RadLegend()
        {
            // Only each item's Title is shown as text, and MarkerFill is not drawn, unlike
            // Telerik's legend, which shows a marker beside each title.
            DisplayMemberPath = nameof(Legend.LegendItem.Title);
        }
    }
}
