// Stand-in for FMODUnity (FMOD's engine integration): event references, one-shots and emitters; nothing plays.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        // Stand-in only: the path of every one-shot played, oldest first.
        public static readonly List<string> PlayedOneShots = new List<string>();

        /// <summary>
        /// Any path is accepted; the FMOD integration throws EventNotFoundException for a path that
        /// names no event.
        /// </summary>
        public static EventInstance CreateInstance(string path)
        {
            return EventInstance.Create(path);
        }

        public static EventInstance CreateInstance(EventReference eventReference)
        {
            return CreateInstance(eventReference.Path);
        }

        /// <summary>
        /// The position is ignored here, while the FMOD integration places the one-shot there in
        /// 3D.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position = default)
        {
            var instance = CreateInstance(path);
            instance.start();
            instance.release();
            PlayedOneShots.Add(path);
        }

        public static void PlayOneShot(EventReference eventReference, Vector3 position = default)
        {
            PlayOneShot(eventReference.Path, position);
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;

        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public EventInstance EventInstance { get; private set; }

        // Creates the event on first play (with the parameters set so far) and starts it.
        public void Play()
        {
            if (!EventInstance.isValid())
            {
                EventInstance = RuntimeManager.CreateInstance(EventReference);
                foreach (var p in parameters)
                    EventInstance.setParameterByName(p.Key, p.Value);
            }
            EventInstance.start();
        }

        public void SetParameter(string name, float value, bool ignoreseekspeed = false)
        {
            parameters[name] = value;
            if (EventInstance.isValid())
                EventInstance.setParameterByName(name, value, ignoreseekspeed);
        }
    }
}
