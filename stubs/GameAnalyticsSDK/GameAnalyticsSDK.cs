// Stand-in for GameAnalyticsSDK (analytics): only imported by the game, nothing is used.
namespace GameAnalyticsSDK
{
    // A namespace without types does not reach other assemblies; this keeps `using` of it valid.
    internal static class NamespaceMarker
    {
    }
}
