/*
 * Wraps one FMOD Studio event. LoadEvent stores the path, Play creates and starts an instance from
 * it, and Stop and IsPlaying act on that instance.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// A sound emitter playing one FMOD event. Parameters set on it are kept; nothing is played.
/// </summary>
public class FMODAudioSource : MonoBehaviour
{
    public string eventPath;
    public Dictionary<string, float> parameters = new Dictionary<string, float>();

    public void Param(string name, float value)
    {
        parameters[name] = value;
    }

    EventInstance instance;

    public void LoadEvent(string path)
    {
        eventPath = path;
    }

    public void Play()
    {
        // Each Play replaces the stored instance, so Stop only reaches the latest one.
        instance = RuntimeManager.CreateInstance(eventPath);
        instance.start();
    }

    public void Stop()
    {
        // ALLOWFADEOUT lets the event fade out rather than cut off.
        instance.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public bool IsPlaying()
    {
        instance.getPlaybackState(out var state);
        return state == PLAYBACK_STATE.PLAYING;
    }

    public EventInstance GetInstance()
    {
        return instance;
    }

    public void PlayOneShot(string path, Vector3 position)
    {
        RuntimeManager.PlayOneShot(path, position);
    }
}
