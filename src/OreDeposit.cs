/*
 * Scene object for an ore deposit. It reports its resource type and, when pinged, plays a list of
 * particle systems for a fixed time. Start switches on emission of the single ps system. Each Ping
 * starts a new coroutine, so pings can overlap, and an earlier coroutine's Stop can end a later
 * ping's particles early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Profiling;
using Mirror;
using System.Runtime.CompilerServices;
using System;

public class OreDeposit : MonoBehaviour
{
    [SerializeField] public ResourceInfo _type;
    [SerializeField] public ParticleSystem ps;
    [SerializeField] public List<ParticleSystem> particleSystems;
    [SerializeField] public float duration;
    [SerializeField] public Color resourceVeinColor;
    [SerializeField, System.Obsolete] public AudioSource audioSource;



    public ResourceInfo type
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _type;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        ParticleSystem.EmissionModule emission = ps.emission;
        emission.enabled = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Ping()
    {
        StartCoroutine(PlayParticlesForDuration());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator PlayParticlesForDuration()
    {
        foreach (var system in particleSystems)
        {
            // Systems are shown by activating their objects and played, so a later ping plays them
            // again. Afterwards they are only stopped and stay active.
            system.gameObject.SetActive(true);
            system.Play();
        }
        // WaitForSeconds counts scaled time, so a time scale of zero keeps the particles playing
        // until it resumes.
        yield return new WaitForSeconds(duration);
        foreach (var system in particleSystems)
        {
            system.Stop();
        }
    }
}
