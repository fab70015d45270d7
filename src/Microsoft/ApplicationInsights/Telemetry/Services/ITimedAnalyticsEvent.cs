namespace Microsoft.ApplicationInsights.Telemetry.Services
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface to report an analytics event and its timing information
    /// </summary>
    public interface ITimedAnalyticsEvent : IDisposable
    {
        /// <summary>
        /// Ends an analytics event
        /// </summary>
        void End();

        /// <summary>
        /// Cancels the analytics event.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Gets the Event properties dictionary
        /// </summary>
        IDictionary<string, object> Properties { get; }

        /// <summary>
        /// Gets the event name
        /// </summary>
        string Name { get; }
    }
}
