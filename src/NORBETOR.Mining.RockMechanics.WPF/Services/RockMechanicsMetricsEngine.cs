using NORBETOR.Mining.RockMechanics.WPF.Properties;
using NORBETOR.Mining.Shared.Metrics;
using NORBETOR.Mining.Shared.WPF.Views;
using System.Collections.Generic;
using System.Windows;

namespace NORBETOR.Mining.RockMechanics.WPF.Services
{
    /// <summary>
    /// Reports the program's usage through App Center, once the user has agreed to it.
    /// </summary>
    public class RockMechanicsMetricsEngine : AppCenterMetricsEngineBase, IRockMechanicsMetricsEngine
    {
        public RockMechanicsMetricsEngine()
            : base(Settings.Default.AppCenterSecret)
        {
        }

        public void TrackLaunched() => TrackEvent("Launched");

        public void TrackLimitationsAccepted() => TrackEvent("Limitations Accepted");

        public void TrackLimitationsDeclined() => TrackEvent("Limitations Declined");

        public void TrackNewFileCreated() => TrackEvent("New File Created");

        public void TrackFileOpened() => TrackEvent("File Opened");

        public void TrackFileSaved() => TrackEvent("File Saved");

        public void TrackReportExported(bool includeBoltDataTable, bool includeSensitivityAnalysisChart, bool includeSensitivityAnalysisTable)
        {
            TrackEvent("Report Exported", new Dictionary<string, string>
            {
                { "Include Bolt Data Table", includeBoltDataTable.ToString() },
                { "Include Sensitivity Analysis Chart", includeSensitivityAnalysisChart.ToString() },
                { "Include Sensitivity Analysis Table", includeSensitivityAnalysisTable.ToString() }
            });
        }

        public void TrackKeyCapture(string key, string context)
        {
            TrackEvent("Key Captured", new Dictionary<string, string> { { "Key", key }, { "Context", context } });
        }

        public void BeginSession(string sessionId) => BeginSession(null, sessionId, null);

        public void PromptUserPreferenceForMetrics() => PromptUserPreferenceForMetrics(true);

        /// <summary>
        /// At start the user's earlier answer is applied without asking; from the Usage Data menu,
        /// or at the first start, the opt-in dialog asks, and its answer is kept.
        /// </summary>
        public void PromptUserPreferenceForMetrics(bool appStarting, MetricsOptInView dialog = null)
        {
            var settings = Settings.Default;
            if (appStarting && settings.HasAnsweredUsageDataPrompt)
            {
                MetricsEnabled = settings.IsUsageDataEnabled;
                return;
            }

            dialog = dialog ?? new MetricsOptInView();
            var mainWindow = Application.Current?.MainWindow;
            // A window can only own a dialog once it has been shown; at start it has not.
            if (mainWindow != null && mainWindow != dialog && mainWindow.IsVisible)
            {
                dialog.Owner = mainWindow;
            }
            bool enabled = dialog.ShowDialog() == true;

            MetricsEnabled = enabled;
            settings.HasAnsweredUsageDataPrompt = true;
            settings.IsUsageDataEnabled = enabled;
            settings.Save();
        }
    }
}
