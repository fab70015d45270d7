using System;
using System.Diagnostics;

namespace TelemetryLibrary
{
    /// <summary>
    /// No telemetry service can be reached, so each event is written as one line to
    /// System.Diagnostics.Trace, in the category "Telemetry". Events are recorded only between
    /// Start() and Stop().
    /// </summary>
    public class TelemetryRecorder : ITelemetryRecorder
    {
        private bool started;

        public void Start() { started = true; }

        public void Stop() { started = false; }

        public void TrackFeatureUsage(string featureName) { Record("Feature used: {0}", featureName); }

        public ITelemetryTimedOperation TrackFeatureUsageStarted(string featureName) { return new TelemetryTimedOperation(this, featureName); }

        public void TrackValue(string featureName, long trackedValue) { Record("Value: {0} = {1}", featureName, trackedValue); }

        public void TrackException(Exception ex) { Record("Exception: {0}", ex); }

        internal void Record(string format, params object[] args)
        {
            if (started)
                Trace.WriteLine(string.Format(format, args), "Telemetry");
        }
    }
}
