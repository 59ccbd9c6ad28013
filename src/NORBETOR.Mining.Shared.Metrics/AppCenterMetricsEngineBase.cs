/*
 * Sends usage events, handled errors and session lengths to App Center through its Analytics and
 * Crashes services. Switching MetricsEnabled on starts the SDK with the secret given at
 * construction and then enables it. Each tracking method reads that state first and returns
 * without sending when it is false or null. BeginSession records a UTC start time that EndSession
 * later subtracts from the current time to report the session's length.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;

namespace NORBETOR.Mining.Shared.Metrics
{
    public abstract class AppCenterMetricsEngineBase : IMetricsEngine
    {
        private string _appSecret;
        private DateTime _sessionStart;

        public bool? MetricsEnabled {
            // Blocks on the SDK's async call, so every tracking method waits on this read before
            // sending anything.
            get => AppCenter.IsEnabledAsync().Result;
            set {
                // Only a true value starts the SDK; false and null skip starting, and both end up
                // disabling it below.
                if (value == true) {
                    StartMetricsEngine();
                }
                AppCenter.SetEnabledAsync(value ?? false).Wait();
            }
        }
        public AppCenterMetricsEngineBase(string appSecret)
        {
            _appSecret = appSecret;
        }

        public void StartMetricsEngine()
        {
            AppCenter.Start(_appSecret, typeof(Analytics), typeof(Crashes));
        }

        public void TrackEvent(string eventName, Dictionary<string, string> properties = null)
        {
            if (MetricsEnabled != true) { return; }
            Analytics.TrackEvent(eventName, properties);
        }

        public void TrackHandledError(Exception ex)
        {
            if (MetricsEnabled != true) { return; }
            Crashes.TrackError(ex);
        }

        public void TrackPageViewed(string pageName)
        {
            if (MetricsEnabled != true) { return; }
            Analytics.TrackEvent("Page Viewed", new Dictionary<string, string> { { "Page", pageName } });
        }

        public void TrackWebLinkActivated(string url)
        {
            if (MetricsEnabled != true) { return; }
            Analytics.TrackEvent("WebLink Activated", new Dictionary<string, string> { { "Weblink", url } });
        }

        public void BeginSession(string userId, string sessionId, DateTime? acquisitionDate)
        {
            if (MetricsEnabled != true) { return; }
            // EndSession measures from this field, so a session needs to begin here for its
            // reported length to be meaningful.
            _sessionStart = DateTime.UtcNow;
            Analytics.TrackEvent("Application Session");
        }

        public void EndSession(string sessionId)
        {
            if (MetricsEnabled != true) { return; }
            TimeSpan sessionLength = DateTime.UtcNow - _sessionStart;
            // Length goes out as minutes in text with a point for the decimal whatever the
            // machine's culture, e.g. 90 seconds is sent as "1.5".
            Analytics.TrackEvent("Session Length", new Dictionary<string, string> { { "SessionLength", sessionLength.TotalMinutes.ToString(System.Globalization.CultureInfo.InvariantCulture) } });
        }
    }
}
