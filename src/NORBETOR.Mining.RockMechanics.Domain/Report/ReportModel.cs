/*
 * Gathers everything a report renders: the inputs, the span and cone results, chart images as
 * strings, unit labels, section switches, and sweep points as pairs.
 */
using NORBETOR.Mining.RockMechanics.Domain.Models;
using System;
using System.Collections.Generic;

namespace NORBETOR.Mining.RockMechanics.Domain.Report
{
    public class ReportModel
    {
        public string ApplicationName { get; set; } = "";

        public InputParameters InputParameters { get; set; }

        public SpanOutput SpanOutput { get; set; }

        public ConeOutput ConeOutput { get; set; }

        /// <summary>
        /// Chart images default to empty strings, so a report can be built before any chart is
        /// drawn.
        /// </summary>
        public string groundSupportChartImage { get; set; } = "";

        public string sensitivityAnalysisChartImage { get; set; } = "";

        public string cone2dChartImage { get; set; } = "";

        public string cone3dChartImage { get; set; } = "";

        public string LengthUnit { get; set; } = "";

        public string StrengthUnit { get; set; } = "";

        public string WeightUnit { get; set; } = "";

        public string DensityUnit { get; set; } = "";

        public ReportConfig ReportConfig { get; set; } = new ReportConfig();

        public string SensitivityAnalysisType { get; set; } = "";

        /// <summary>
        /// Each pair holds a swept value and its result, matching SensitivityAnalysisData's X and
        /// Y.
        /// </summary>
        public ICollection<Tuple<double, double>> SensitivityAnalysisData { get; set; } = new List<Tuple<double, double>>();
    }
}
