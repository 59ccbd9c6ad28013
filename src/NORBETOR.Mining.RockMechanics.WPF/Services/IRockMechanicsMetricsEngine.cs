using NORBETOR.Mining.Shared.WPF.Metrics;

namespace NORBETOR.Mining.RockMechanics.WPF.Services
{
    /// <summary>
    /// The program's usage events, beyond those every shared WPF program reports.
    /// </summary>
    public interface IRockMechanicsMetricsEngine : ICoreWpfMetrics
    {
        void TrackLaunched();

        void TrackLimitationsAccepted();

        void TrackLimitationsDeclined();

        void TrackNewFileCreated();

        void TrackFileOpened();

        void TrackFileSaved();

        void TrackReportExported(bool includeBoltDataTable, bool includeSensitivityAnalysisChart, bool includeSensitivityAnalysisTable);

        /// <summary>
        /// The prompt at start: asks only when the user has not answered before.
        /// </summary>
        void PromptUserPreferenceForMetrics();

        void BeginSession(string sessionId);
    }
}
