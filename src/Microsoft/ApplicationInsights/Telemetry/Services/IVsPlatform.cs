/*
 * Declares a platform check that reports whether a debugger is attached.
 */
namespace Microsoft.ApplicationInsights.Telemetry.Services
{
    internal interface IVsPlatform
    {
        bool IsDebuggerAttached();
    }
}
