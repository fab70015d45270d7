/*
 * Declares a disposable timed feature operation that is either ended, returning its duration, or
 * cancelled.
 */
using System;

namespace TelemetryLibrary
{
    public interface ITelemetryTimedOperation : IDisposable
    {
        string FeatureName { get; }

        TimeSpan Elapsed { get; }

        TimeSpan End();

        void Cancel();
    }
}
