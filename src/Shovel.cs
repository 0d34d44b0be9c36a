/*
 * A shovel for the local player: pressing the equipment button pushes the shovel's controller
 * state. OnSwing traces the hit through physicsDigger and plays a swing sound, picked by whether
 * the shovel carries a load. OnImpact starts a coroutine that waits one frame and then plays the
 * impact sound and the particle effects at the stored hit. currentLoad decides both the sound and
 * the particle colour source.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FMODUnity;
using Mirror;
using Beam.Players;
using RFLib;
using UnityEngine;

public class Shovel : Equipment
{
    public string customName;

    [SerializeField] public MeshRenderer dirtRenderer;

    [SerializeField] public float range;

    /// <summary>
    /// Null while the shovel is empty; OnSwing and the impact effects both branch on it.
    /// </summary>
    public VoxelMaterial currentLoad;

    public Vector3 dugCamAngles;

    public Vector3 dugPlayerPosition;

    public Vector3 dugCoord;

    public float maxRange => range;

    /// <summary>
    /// Read from stats on every access, not cached.
    /// </summary>
    public int strength => _stats.Query(StatType.ShovelStrength);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        if (!_isInElevator)
        {
            UpdateViewGeometry();

            if (!_player.inputEnabled)
                return;

            if (HasLocal && _player.input.GetButtonDown(Player.ACTION_EQUIPMENT_ONE))
                controller.PushState(mode, null);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSwing()
    {
        physicsDigger.TraceShovelHit(this);
        audioSource.PlayOneShot(currentLoad == null ? SWING_EVENT : SWING_EVENT_DIRT, Player.WorldPosition);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnImpact() => StartCoroutine(DelayedRubbleSpawn());

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DelayedRubbleSpawn()
    {
        // Waits one frame before using physicsDigger.shovelHit and the transform position.
        yield return null;

        var position = transform.position;
        audioSource.PlayOneShot(IMPACT_SOUND, position);

        ParticleSystem.CollisionModule collision;

        // Moves the particle system to the shovel's position, plays it, and sets collision plane 0
        // to the plane of the hit triangle.
        void PlayDirtImpacts(ParticleSystem system, Color color)
        {
            system.transform.position = position;
            system.Play();
            // Collision is a module struct that writes through to its particle system, so setting
            // the plane on the copy takes effect.
            collision = system.collision;
            collision.SetPlane(0, physicsDigger.shovelHit.triangle.BuildPlane());
        }

        // An empty shovel also plays rubble at the hit point; a loaded one plays only the dirt
        // effects.
        if (currentLoad == null)
        {
            player.fireFx.rubbleImpactParticles.transform.position = physicsDigger.shovelHit.point;
            player.fireFx.rubbleImpactParticles.Play();
            collision = player.fireFx.rubbleImpactParticles.collision;
            collision.SetPlane(0, physicsDigger.shovelHit.triangle.BuildPlane());
            PlayDirtImpacts(player.fireFx.dirtTopParticles, physicsDigger.shovelHit.material.shovelSelection.minimapColor);
            PlayDirtImpacts(player.fireFx.dirtSideParticles, physicsDigger.shovelHit.material.shovelSelection.minimapColor);
        }
        else
        {
            PlayDirtImpacts(player.fireFx.dirtTopParticles, currentLoad.shovelSelection.minimapColor);
            PlayDirtImpacts(player.fireFx.dirtSideParticles, currentLoad.shovelSelection.minimapColor);
        }
    }
}
