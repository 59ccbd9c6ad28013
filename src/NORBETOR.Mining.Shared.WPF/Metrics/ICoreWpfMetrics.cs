/*
 * Adds WPF-side calls to IMetricsEngine: asking the user to opt in to metrics, optionally through
 * a given dialog, and tracking key captures.
 */
using NORBETOR.Mining.Shared.Metrics;
using NORBETOR.Mining.Shared.WPF.Views;

namespace NORBETOR.Mining.Shared.WPF.Metrics
{
    public interface ICoreWpfMetrics : IMetricsEngine
    {
        void PromptUserPreferenceForMetrics(bool appStarting, MetricsOptInView dialog = null);

        void TrackKeyCapture(string key, string context);
    }
}
