/*
 * Contract for a metrics sink: an on/off switch, a start call, tracking of events, page views, web
 * links and handled errors, and paired session begin and end calls.
 */
using System;
using System.Collections.Generic;

namespace NORBETOR.Mining.Shared.Metrics
{
    public interface IMetricsEngine
    {
        bool? MetricsEnabled { get; set; }
        void StartMetricsEngine();
        void TrackWebLinkActivated(string url);
        void TrackPageViewed(string pageName);
        void TrackHandledError(Exception ex);
        void TrackEvent(string eventName, Dictionary<string, string> properties = null);
        void BeginSession(string userId, string sessionId, DateTime? acquisitionDate);
        void EndSession(string sessionId);
    }
}
