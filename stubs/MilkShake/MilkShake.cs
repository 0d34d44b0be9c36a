// Stand-in for MilkShake (camera shake): only imported by the game, nothing is used.
namespace MilkShake
{
    // A namespace without types does not reach other assemblies; this keeps `using` of it valid.
    internal static class NamespaceMarker
    {
    }
}
