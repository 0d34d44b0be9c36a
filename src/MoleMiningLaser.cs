using UnityEngine;

// The mining laser: a tool whose beam uses up stored energy.
public class MoleMiningLaser : Equipment
{
    public float energy;

    public float maxEnergy;

    public float fireRate;

    // Where the beam leaves the laser.
    public Transform tipPt;
}
