// Stand-in for FMODUnityResonance (FMOD's Resonance Audio plugin): only imported by the game, nothing is used.
namespace FMODUnityResonance
{
    // A namespace without types does not reach other assemblies; this keeps `using` of it valid.
    internal static class NamespaceMarker
    {
    }
}
