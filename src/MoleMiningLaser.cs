using UnityEngine;

// The terrain manipulator with its mining laser: the tunnel mode's beam uses up stored energy.
public class MoleMiningLaser : TerrainManipulator
{
    public float energy;

    public float maxEnergy;

    public float fireRate;

    // Where the beam leaves the laser.
    public Transform tipPt;
}
