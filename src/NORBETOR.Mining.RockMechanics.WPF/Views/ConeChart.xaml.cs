/*
 * Draws two concentric circles as scatter series and rebuilds a legend from the view model's
 * points, grouped by support level. The control tracks the current ConeChartViewModel through
 * DataContext changes and unhooks the old one so that it stops driving redraws. It redraws when
 * the view model raises PropertyChanged with an empty name. DrawChart does nothing without a view
 * model. Otherwise DrawCircle refills both series, and then one legend item is added per level.
 */
using GalaSoft.MvvmLight;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using NORBETOR.Mining.RockMechanics.WPF.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Charting;
using Telerik.Windows.Controls.ChartView;
using Telerik.Windows.Controls.Legend;

namespace NORBETOR.Mining.RockMechanics.WPF.Views
{
    /// <summary>
    /// Interaction logic for ConeChart.xaml
    /// </summary>
    public partial class ConeChart : UserControl
    {
        private ConeChartViewModel vm = null;

        public ConeChart()
        {
            InitializeComponent();

            this.DataContextChanged += ConeChart_DataContextChanged;
        }

        private void ConeChart_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaching the replaced view model keeps its later notifications from redrawing this
            // control with stale data.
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
            // Only an exact empty name triggers a redraw, so a null name or the name of a single
            // property leaves the chart unchanged.
            if (e.PropertyName == String.Empty)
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

            DrawCircle(radius: vm.Radius, innerRadius: vm.InnerRadius);

            // Bolt Series
            legend.Items.Clear();

            foreach (var level in vm.Points.GroupBy(q => q.BoltData.SupportLevel).OrderBy(q => q.Key))
            { 
                // Groups are ordered by key, so legend entries appear in ascending level, and each
                // level needs a resource named like "level2LegendItem" for level 2.
                legend.Items.Add(this.FindResource($"level{level.Key}LegendItem") as LegendItem);
            }
        }

        private void DrawCircle(float radius, float innerRadius, float dx = 0, float dy = 0)
        {
            this.outerConeSeries.DataPoints.Clear();
            this.innerConeSeries.DataPoints.Clear();

            // One point per whole degree, i = 0 to 359, so 360 is never repeated. For example, i =
            // 90 with radius 5 gives (dx, dy + 5) on the outer circle.
            int Nstep = 360;

            for (int i = 0; i < Nstep; i++)
            {
                double x = dx + radius * Math.Cos(Math.PI / 180.0 * i);
                double y = dy + radius * Math.Sin(Math.PI / 180.0 * i);

                this.outerConeSeries.DataPoints.Add(new ScatterDataPoint()
                { 
                    XValue = x,
                    YValue = y,
                });

                double x2 = dx + innerRadius * Math.Cos(Math.PI / 180.0 * i);
                double y2 = dy + innerRadius * Math.Sin(Math.PI / 180.0 * i);

                this.innerConeSeries.DataPoints.Add(new ScatterDataPoint()
                {
                    XValue = x2,
                    YValue = y2,
                });
            }
        }
    }
}
