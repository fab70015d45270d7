/*
 * Declares a disposable lock that callers try to take and then release.
 */
namespace Microsoft.ApplicationInsights.Telemetry.Services
{
    using System;

    internal interface ISynchronizer : IDisposable
    {
        bool TryLock();
        void Release();
    }
}
