using UnityEngine;

/// <summary>
/// What a tool hands its holder's equipment animation when switched on: the equipment pose, and
/// for a hands-free tool the two hand transforms.
/// </summary>
public class ECLocalPayload
{
    public Transform pose;
    public Transform handL;
    public Transform handR;
    public bool propagateToPlayer;

    public ECLocalPayload(Transform pose)
    {
        this.pose = pose;
    }

    public ECLocalPayload OnDuetTurnedHandsFree(Transform handL, Transform handR)
    {
        this.handL = handL;
        this.handR = handR;
        return this;
    }
}
