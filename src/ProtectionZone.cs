/*
 * A player trigger zone that, on Start and after the base setup, adds itself once to the
 * TriggerZoneManager zones list.
 */
using System;
using UnityEngine;

public class ProtectionZone : PlayerTriggerZone
{
    public override void Start() {
        base.Start();

        if (!TriggerZoneManager.Instance.zones.Contains(this)) {
            TriggerZoneManager.Instance.zones.Add(this);
        }
    }
}
