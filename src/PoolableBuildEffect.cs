using UnityEngine;

/// <summary>
/// A pooled build effect on a machine's visuals, with the values its shader reads.
/// </summary>
public class PoolableBuildEffect : MonoBehaviour
{
    public BuildEffect effect;
    public BuildEffectPropBlockData propBlockData;

    public struct BuildEffectPropBlockData
    {
        public float isErasing;
        public float progress;
        public float subchainLength;
    }
}
