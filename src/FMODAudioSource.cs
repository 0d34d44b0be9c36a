using System.Collections.Generic;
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
}
