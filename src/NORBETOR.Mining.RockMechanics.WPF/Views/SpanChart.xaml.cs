/*
 * Draws a Telerik scatter chart from a SpanChartViewModel. It plots wall and wedge polylines, plus
 * one vertical line per bolt, grouped by support level with one legend item for each level. When
 * the DataContext changes, the control moves its PropertyChanged handler from the old view model
 * to the new one, then redraws. After that it redraws only on a notification with an empty
 * property name. Each redraw first removes the series from the last drawing, so series are not
 * duplicated.
 */
using NORBETOR.Mining.RockMechanics.Domain.Models;
using NORBETOR.Mining.RockMechanics.WPF.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls.ChartView;

namespace NORBETOR.Mining.RockMechanics.WPF.Views
{
    /// <summary>
    /// Interaction logic for SpanChart.xaml
    /// </summary>
    public partial class SpanChart : UserControl
    {
        /// <summary>
        /// This holds the current view model. It is null when the DataContext is not a
        /// SpanChartViewModel, and then DrawChart only removes series.
        /// </summary>
        private SpanChartViewModel vm;

        public SpanChart()
        {
            
            InitializeComponent();
            DataContextChanged += GroundSupportChart_DataContextChanged;
        }

        

        private void GroundSupportChart_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SpanChartViewModel oldVM = e.OldValue as SpanChartViewModel;
            if (oldVM != null)
            {
                oldVM.PropertyChanged -= Vm_PropertyChanged;
            }
            vm = e.NewValue as SpanChartViewModel;
            if (vm != null)
            {
                vm.PropertyChanged += Vm_PropertyChanged;
            }
            // Redrawn on every change of view model, so a swapped or cleared context never keeps
            // the old drawing.
            DrawChart();
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an empty property name triggers a redraw. For example, a notification for
            // "WallPoints" alone leaves the chart unchanged.
            if (e.PropertyName == "")
            {
                DrawChart();
            }
        }

        private void DrawChart()
        {
            //remove old wall and wedge points
            foreach (CartesianSeries s in chart.Series.ToList())
            {
                // Series whose names start with "boltPointLevel" are kept. Walls, wedge and the
                // generated "boltLevel…" lines are all removed.
                if (!s.Name.StartsWith("boltPointLevel"))
                {
                    chart.Series.Remove(s);
                }
            }
            // Removal runs before this check, so a missing view model leaves the chart without
            // walls, wedge or bolt lines.
            if (vm == null) return;
            DrawSeries("walls", vm.WallPoints);
            DrawSeries("wedge", vm.WedgePoints);

            //draw support bolts
            this.legend.Items.Clear();
            // Groups are taken in ascending support level, so legend items follow that order. Each
            // level present needs a resource keyed "level{N}LegendItem", because FindResource
            // throws when a key is missing.
            foreach (var boltGroup in vm.ChartDataPoints.GroupBy(q => q.BoltData.SupportLevel).OrderBy(q => q.Key))
            {
                this.DrawBoltSeries(boltGroup.Key, boltGroup.ToList());
                legend.Items.Add(FindResource($"level{boltGroup.Key}LegendItem") as Telerik.Windows.Controls.Legend.LegendItem);
            }
        }

        private void DrawBoltSeries(int supportLevel, List<BoltDataItem> points)
        {
            if (points == null || !points.Any()) return;
            var brushConverter = new BrushConverter();

            int index = 1;
            foreach (var pt in points)
            {
                // The bolt's colour string is parsed into a brush, for example "#FF0000" or a
                // named colour.
                SolidColorBrush b = (SolidColorBrush)brushConverter.ConvertFrom(pt.Color);
                var boltLine = new ScatterLineSeries();
                // The name is numbered within the level from 1, for example "boltLevel2_line_3".
                boltLine.Name = $"boltLevel{supportLevel}_line_{index}";

                //set line thickness
                var pathStyle = new Style(typeof(System.Windows.Shapes.Path));
                pathStyle.Setters.Add(new Setter(System.Windows.Shapes.Path.StrokeThicknessProperty, 3.0));
                boltLine.StrokeShapeStyle = pathStyle;

                //set color
                boltLine.Stroke = b;

                //plot bolts (including bolt direction)
                boltLine.DataPoints.Add(new Telerik.Charting.ScatterDataPoint
                {
                    XValue = pt.BoltData.X,
                    YValue = 0,
                });
                // Both points share the bolt's X, which draws a vertical segment from zero up to
                // its Y. A bolt at X=4, Y=2.5 gives a line from (4,0) to (4,2.5).
                boltLine.DataPoints.Add(new Telerik.Charting.ScatterDataPoint
                {
                    XValue = pt.BoltData.X,
                    YValue = pt.BoltData.Y
                });
                chart.Series.Add(boltLine);
                index++;
            }

        }

        private void DrawSeries(string seriesName, List<BoltDataItem> points)
        {
            ScatterLineSeries boltLine = new ScatterLineSeries();
            boltLine.Name = seriesName;
            // The stroke style comes from a resource keyed by the series name, such as "walls" or
            // "wedge".
            boltLine.StrokeShapeStyle = FindResource(seriesName) as Style;
            foreach (var pt in points)
            {
                double xCoord = pt.BoltData.X;
                // An X of exactly zero is moved to a value just below zero, and every other X is
                // plotted unchanged.
                if (xCoord == 0) xCoord = -9.999999974752427E-07;
                boltLine.DataPoints.Add(new Telerik.Charting.ScatterDataPoint
                {
                    XValue = xCoord,
                    YValue = pt.BoltData.Y
                });
            }                
            chart.Series.Add(boltLine);
        }
    }
}
