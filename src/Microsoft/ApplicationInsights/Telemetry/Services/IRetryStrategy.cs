/*
 * Declares a retry policy: a retry limit, a millisecond delay for each retry count, and which
 * exceptions count as fatal.
 */
namespace Microsoft.ApplicationInsights.Telemetry.Services
{
    using System;

    internal interface IRetryStrategy
    {
        int MaxNumberOfRetries
        {
            get;
        }

        int GetNextRetryTimeoutInMiliSeconds(int currentRetryCount);

        bool IsFatalException(Exception exception);
    }
}
