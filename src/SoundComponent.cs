using UnityEngine;

/// <summary>
/// Gives a machine's collider the sound its surface makes when walked on or hit.
/// </summary>
public class SoundComponent : MonoBehaviour
{
    public GenericMachineInstanceRef instRef;
    public SoundType soundType;
    public float volume;

    public void Install(GenericMachineInstanceRef instRef, SoundType soundType, float volume)
    {
        this.instRef = instRef;
        this.soundType = soundType;
        this.volume = volume;
    }
}
