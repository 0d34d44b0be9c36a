/*
 * Turns the sonar map to face the player's direction every frame.
 */
using System.Runtime.CompilerServices;
using RFLib;
using UnityEngine;

public class SonarMap : Equipment
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate() => transform.forward = Player.i.transform.forward;
}
