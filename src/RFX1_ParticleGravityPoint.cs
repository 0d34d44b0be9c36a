using System;
using UnityEngine;

// Particles pulled from an emitter point to a destination point (molten rock on a dug face).
public class RFX1_ParticleGravityPoint : MonoBehaviour
{
    [Serializable]
    public class HologramProxy
    {
        public Material material;

        public int shaderMode;
    }

    public Transform destinationPoint;

    public Transform emitterPoint;

    public ParticleSystem glowParticle;

    public ParticleSystem swirlParticle;

    public ParticleSystem rockParticle;

    public ParticleSystem dirtParticle;

    public Rigidbody rb;

    public HologramProxy hologramProxy = new HologramProxy();

    public void Play()
    {
        gameObject.SetActive(true);

        foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            ps.Play();
    }

    // Stops the effect and hides it.
    public void Kill()
    {
        foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            ps.Stop();

        gameObject.SetActive(false);
    }
}
