using System.Collections.Generic;
using UnityEngine;

// Shared object pools of the terrain manipulator's effects.
public static class Misc
{
    // Molten-rock effects, made from a prefab.
    public class EffectPool
    {
        // A new effect from prefab under parent, emitting at emitterPosition towards
        // destinationPosition, and playing.
        public RFX1_ParticleGravityPoint TakeWithParams(RFX1_ParticleGravityPoint prefab, Transform parent, Vector3 emitterPosition, Vector3 destinationPosition, ParticleSystem source, Transform target)
        {
            var effect = Object.Instantiate(prefab, parent);

            if (effect.emitterPoint != null)
                effect.emitterPoint.localPosition = emitterPosition;
            if (effect.destinationPoint != null)
                effect.destinationPoint.localPosition = destinationPosition;

            effect.Play();
            return effect;
        }
    }

    // Crack sprites, filled beforehand; none is made when the pool is empty.
    public class BrokenVoxelPool
    {
        public List<TM_BrokenVoxelInstance> free = new List<TM_BrokenVoxelInstance>();

        public bool TryTake(out TM_BrokenVoxelInstance instance)
        {
            if (free.Count == 0)
            {
                instance = null;
                return false;
            }

            instance = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            return true;
        }
    }

    public static EffectPool rfxpool = new EffectPool();

    public static BrokenVoxelPool prefabpool;
}
