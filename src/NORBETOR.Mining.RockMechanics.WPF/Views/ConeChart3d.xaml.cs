/*
 * Renders a 3D cone surface and one vertical line per bolt point, with buttons that move the
 * chart's camera. Like ConeChart, it follows the ConeChartViewModel through DataContext changes
 * and redraws when PropertyChanged carries a null, empty or whitespace name. DrawChart refills
 * coneSeries and replaces every LineSeries3D in the chart with new ones built from vm.Points. It
 * then refills the legend by support level. Each click handler fetches the first
 * Chart3DCameraBehavior on the chart and changes its distance or one of its angles.
 */
using GalaSoft.MvvmLight;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using NORBETOR.Mining.RockMechanics.WPF.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Telerik.Charting;
using Telerik.Windows.Controls.ChartView;
using Telerik.Windows.Controls.Legend;

namespace NORBETOR.Mining.RockMechanics.WPF.Views
{
    /// <summary>
    /// Interaction logic for ConeChart3d.xaml
    /// </summary>
    public partial class ConeChart3d : UserControl
    {
        private ConeChartViewModel vm = null;

        public ConeChart3d()
        {
            InitializeComponent();

            this.DataContextChanged += ConeChart_DataContextChanged;
        }

        private void ConeChart_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ConeChartViewModel oldVm)
            { 
                oldVm.PropertyChanged -= Vm_PropertyChanged;
            }

            vm = e.NewValue as ConeChartViewModel;

            if (vm != null)
            {
                vm.PropertyChanged += Vm_PropertyChanged;
            }

            // Redrawn on every change of view model, so a swapped one is drawn at once.
            DrawChart();
        }

        private void Vm_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Unlike the 2D chart, null and whitespace names also redraw, while a named property
            // change does not.
            if (String.IsNullOrWhiteSpace(e.PropertyName))
            { 
                DrawChart();
            }
        }

        private void DrawChart()
        {
            if (vm == null)
            {
                return;
            }

            // The cone's base is centred on the origin at z = 0, with the apex vm.Height above it.
            DrawCone(radius: vm.Radius, height: vm.Height, 0, 0, 0);

            // Draw Bolt Items
            DrawBoltSeries(vm.Points.ToList());

            // Bolt Series
            legend.Items.Clear();

            foreach (var level in vm.Points.GroupBy(q => q.BoltData.SupportLevel).OrderBy(q => q.Key))
            { 
                legend.Items.Add(this.FindResource($"level{level.Key}LegendItem") as LegendItem);
            }
        }

        /// <summary>
        /// Each step adds three points: two rim points one degree apart and the apex. So each group
        /// of three outlines one slice, and 360 steps give 1080 points. At i = 359 the second rim
        /// point uses 360°, which lands back on the first rim point and closes the cone. For
        /// example, with radius 10 and i = 0, the points are (10, 0, dz), about (9.998, 0.175, dz),
        /// and (dx, dy, dz + height).
        /// </summary>
        private void DrawCone(float radius, float height, float dx = 0f, float dy = 0f, float dz = 0f)
        {
            this.coneSeries.DataPoints.Clear();

            int Nstep = 360;

            for (int i = 0; i < Nstep; i++)
            {
                double x = dx + radius * Math.Cos(Math.PI / 180.0 * i);
                double y = dy + radius * Math.Sin(Math.PI / 180.0 * i);

                double x2 = dx + radius * Math.Cos(Math.PI / 180.0 * (i + 1));
                double y2 = dy + radius * Math.Sin(Math.PI / 180.0 * (i + 1));

                this.coneSeries.DataPoints.Add(new SurfaceDataPoint3D()
                { 
                    XValue = x,
                    YValue = y,
                    ZValue = dz
                });

                this.coneSeries.DataPoints.Add(new SurfaceDataPoint3D()
                { 
                    XValue = x2,
                    YValue = y2,
                    ZValue = dz
                });

                this.coneSeries.DataPoints.Add(new SurfaceDataPoint3D()
                { 
                    XValue = dx,
                    YValue = dy,
                    ZValue = dz + height
                });
            }
        }

        private void DrawBoltSeries(List<BoltDataItem> points)
        {
            // Returning here skips the removal below, so bolt lines from the previous draw stay on
            // the chart.
            if (points == null)
            {
                return;
            }

            // ToList copies the matches first, so chart.Series is not changed while it is being
            // enumerated. Series of other types stay in place.
            foreach (var series in chart.Series.OfType<LineSeries3D>().ToList())
            {
                chart.Series.Remove(series);
            }

            foreach (var point in points)
            { 
                LineSeries3D lineSeries = new LineSeries3D();

                // point.Color must be text that BrushConverter can parse, such as a colour name or
                // "#RRGGBB". The cast expects a solid colour brush.
                var brush = (SolidColorBrush)new BrushConverter().ConvertFrom(point.Color);

                MaterialGroup materialGroup = new MaterialGroup();
                // The same brush feeds both the diffuse and specular materials, so each bolt line
                // shows one colour.
                materialGroup.Children.Add(new DiffuseMaterial { Brush = brush });
                materialGroup.Children.Add(new SpecularMaterial { Brush = brush });
                
                lineSeries.DefaultLineVisualMaterial = materialGroup;

                // Each bolt runs straight up from its (X, Y) at z = 0 to z = BoltLength. For
                // example, X 3, Y 4 and length 2.4 give a segment from (3, 4, 0) to (3, 4, 2.4).
                lineSeries.DataPoints.Add(new XyzDataPoint3D()
                { 
                    XValue = point.BoltData.X,
                    YValue = point.BoltData.Y,
                    ZValue = 0
                });

                lineSeries.DataPoints.Add(new XyzDataPoint3D()
                { 
                    XValue = point.BoltData.X,
                    YValue = point.BoltData.Y,
                    ZValue = point.BoltData.BoltLength
                });

                chart.Series.Add(lineSeries);
            }
        }


        protected void ZoomIn_Click(Object sender, RoutedEventArgs e)
        {
            // First() requires a Chart3DCameraBehavior on the chart. Each click moves the camera
            // 10 units closer, and zoom out moves it 10 units away.
            this.chart.Behaviors.OfType<Chart3DCameraBehavior>().First().Distance -= 10;
        }

        protected void ZoomOut_Click(Object sender, RoutedEventArgs e)
        {
            this.chart.Behaviors.OfType<Chart3DCameraBehavior>().First().Distance += 10;
        }

        protected void Right_Click(Object sender, RoutedEventArgs e)
        {
            // The turn buttons change FirstAngle (left and right) or SecondAngle (up and down) by
            // 1 per click.
            this.chart.Behaviors.OfType<Chart3DCameraBehavior>().First().FirstAngle -= 1;
        }

        protected void Left_Click(Object sender, RoutedEventArgs e)
        {
            this.chart.Behaviors.OfType<Chart3DCameraBehavior>().First().FirstAngle += 1;
        }

        protected void Up_Click(Object sender, RoutedEventArgs e)
        {
            this.chart.Behaviors.OfType<Chart3DCameraBehavior>().First().SecondAngle += 1;
        }

        protected void Down_Click(Object sender, RoutedEventArgs e)
        {
            this.chart.Behaviors.OfType<Chart3DCameraBehavior>().First().SecondAngle -= 1;
        }

        protected void Reset_Click(Object sender, RoutedEventArgs e)
        {
            Chart3DCameraBehavior behavior = this.chart.Behaviors.OfType<Chart3DCameraBehavior>().First();

            // Reset puts the camera back at first angle 210, second angle 70 and distance 2500.
            // The zoom and turn buttons step away from these values by 10 and 1.
            behavior.FirstAngle = 210;
            behavior.SecondAngle = 70;
            behavior.Distance = 2500;
        }
    }
}
