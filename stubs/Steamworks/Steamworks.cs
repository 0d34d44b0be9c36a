// Stand-in for Steamworks.NET (store overlay): only imported by the game, nothing is used; no friends, no sign-in.
namespace Steamworks
{
    // A namespace without types does not reach other assemblies; this keeps `using` of it valid.
    internal static class NamespaceMarker
    {
    }
}
