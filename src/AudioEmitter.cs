using UnityEngine;

// Plays a system sound once at a position.
public static class AudioEmitter
{
    public static void Play(SystemAudioDefinition sound, Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/System/" + sound, position);
    }
}
