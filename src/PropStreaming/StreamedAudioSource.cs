using FMOD.Studio;
using FMODUnity;
using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// A pooled sound emitter: plays one prop's event while placed.
    /// </summary>
    public class StreamedAudioSource : MonoBehaviour
    {
        public EventInstance instance;

        public void Play(string eventPath)
        {
            instance = RuntimeManager.CreateInstance(eventPath);
            instance.start();
        }

        public void Stop()
        {
            instance.stop(STOP_MODE.ALLOWFADEOUT);
            instance.release();
        }
    }
}
