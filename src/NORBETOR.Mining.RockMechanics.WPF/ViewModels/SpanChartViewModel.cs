using NORBETOR.Mining.RockMechanics.Domain.Enums;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using System.Collections.Generic;
using System.Linq;

namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    /// <summary>
    /// The section across the span that SpanChart draws: the walls, the wedge or block over the
    /// roof, and the bolts up from the roof.
    /// </summary>
    public class SpanChartViewModel : RockMechanicsBaseViewModel
    {
        /// <summary>
        /// The colours of support levels 1 to 5, as the levelNLegendItem resources show them.
        /// </summary>
        public static readonly string[] LevelColors = { "#FFE41A1C", "#FF377EB8", "#FF4DAF4A", "#FF984EA3", "#FFFF7F00" };

        public List<BoltDataItem> WallPoints { get; set; } = new List<BoltDataItem>();

        public List<BoltDataItem> WedgePoints { get; set; } = new List<BoltDataItem>();

        public List<BoltDataItem> ChartDataPoints { get; set; } = new List<BoltDataItem>();

        public void LoadChartFromModel(InputParameters input, SpanOutput output)
        {
            double span = input.SpanWidth;
            double height = output.OutputParameters.FirstOrDefault(q => q.IsValid)?.WedgeHeight ?? 0;

            WallPoints = Points((0, -height), (0, 0), (span, 0), (span, -height));
            WedgePoints = input.CalculationMethod == CalculationMethod.OneHalfSpanWedge
                ? Points((0, 0), (span / 2, height), (span, 0))
                : Points((0, 0), (0, height), (span, height), (span, 0));

            int index = 1;
            ChartDataPoints = output.BoltData
                .OrderBy(q => q.SupportLevel).ThenBy(q => q.X)
                .Select(q => new BoltDataItem { Index = index++, BoltData = q, Color = LevelColors[q.SupportLevel - 1] })
                .ToList();
        }

        private static List<BoltDataItem> Points(params (double X, double Y)[] points)
        {
            return points.Select(p => new BoltDataItem { BoltData = new BoltData { X = p.X, Y = p.Y } }).ToList();
        }
    }
}
