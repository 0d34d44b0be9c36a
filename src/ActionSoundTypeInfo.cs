using System;
using System.Collections.Generic;

/// <summary>
/// The sounds of one player action, per surface sound type; each type has several variants.
/// </summary>
[Serializable]
public class ActionSoundTypeInfo
{
    [Serializable]
    public class SoundTypeSources
    {
        public SoundType soundType;
        public List<FMODAudioSource> audioSources = new List<FMODAudioSource>();
    }

    public PlayerAction action;
    public List<SoundTypeSources> soundType = new List<SoundTypeSources>();
}
