/*
 * Declares a store for a NaturalDimensions request context that callers create, read, replace and
 * free.
 */
namespace Microsoft.ApplicationInsights.Telemetry.Services
{
    internal interface IRequestContextStore
    {
        NaturalDimensions CreateNewRequestContext();
        NaturalDimensions GetRequestContext();
        void FreeRequestContext();
        void SetRequestContext(NaturalDimensions naturalDimensions);
    }
}
