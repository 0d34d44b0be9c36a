/*
 * Turns the radar to face the same direction as the player each frame.
 */
using System.Runtime.CompilerServices;
using Mirror;
using RFLib;
using UnityEngine;

public class ResourceRadar : Equipment
{
    [MethodImpl(MethodImplOptions.NoInlining)] public override void OnUpdate()
    {
        transform.forward = Player.i.transform.forward;
    }
}
