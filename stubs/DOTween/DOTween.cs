// Stand-in for DOTween (tweening): only imported by the game, nothing is used.
namespace DG.Tweening
{
    // A namespace without types does not reach other assemblies; this keeps `using` of it valid.
    internal static class NamespaceMarker
    {
    }
}
