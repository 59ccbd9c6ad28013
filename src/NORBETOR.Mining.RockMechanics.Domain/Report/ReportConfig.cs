/*
 * Switches that choose which optional table and chart sections a report includes.
 */
namespace NORBETOR.Mining.RockMechanics.Domain.Report
{
    public class ReportConfig
    {
        public bool IncludeBoltDataTable { get; set; }

        public bool IncludeSensitivityAnalysisChart { get; set; }

        public bool IncludeSensitivityAnalysisTable { get; set; }
    }
}
