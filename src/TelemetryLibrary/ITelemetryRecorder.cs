/*
 * Declares a telemetry recorder that can be started and stopped, and that tracks feature usage,
 * timed features, values and exceptions.
 */
using System;

namespace TelemetryLibrary
{
    public interface ITelemetryRecorder
    {
        void Start();

        void Stop();

        void TrackFeatureUsage(string featureName);

        ITelemetryTimedOperation TrackFeatureUsageStarted(string featureName);

        void TrackValue(string featureName, long trackedValue);

        void TrackException(Exception ex);
    }
}
