using UnityEngine;

// A quest's tag asset; its nested kinds name the HUD visual and the sound a quest event uses.
public class QuestTag : ScriptableObject
{
    public enum QuestVisual
    {
        None,
    }

    public enum QuestSound
    {
        None,
    }
}
