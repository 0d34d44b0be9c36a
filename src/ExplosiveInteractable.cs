using UnityEngine;

/// <summary>
/// Lets explosives damage a machine through its collider; currentHP is what it has left.
/// </summary>
public class ExplosiveInteractable : MonoBehaviour
{
    public GenericMachineInstanceRef instRef;
    public int maxHP = 100;
    public int currentHP;

    public void Install(GenericMachineInstanceRef instRef)
    {
        this.instRef = instRef;
        currentHP = maxHP;
    }

    // A target hit through a blast-radius check takes hits from every explosive in range, so it
    // holds twice the hit points.
    public int GetHpScaled(ExplosiveTarget target) => target == ExplosiveTarget.MachineWithRadiusCheck ? maxHP * 2 : maxHP;
}
