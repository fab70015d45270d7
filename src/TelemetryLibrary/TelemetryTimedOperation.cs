using System;
using System.Diagnostics;

namespace TelemetryLibrary
{
    /// <summary>
    /// Times a feature from its creation; the time is recorded once, when it is ended or disposed,
    /// and never after it is cancelled.
    /// </summary>
    internal class TelemetryTimedOperation : ITelemetryTimedOperation
    {
        private readonly TelemetryRecorder recorder;
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        private bool finished;

        public TelemetryTimedOperation(TelemetryRecorder recorder, string featureName)
        {
            this.recorder = recorder;
            FeatureName = featureName;
        }

        public string FeatureName { get; }

        public TimeSpan Elapsed { get { return stopwatch.Elapsed; } }

        public TimeSpan End()
        {
            if (!finished)
            {
                Cancel();
                recorder.Record("Feature timed: {0} took {1}", FeatureName, Elapsed);
            }
            return Elapsed;
        }

        public void Cancel()
        {
            finished = true;
            stopwatch.Stop();
        }

        public void Dispose() { End(); }
    }
}
