using System;
using UnityEngine;

public class PlayerOmniseeker : MonoBehaviour
{
    /// <summary>
    /// What a seeker frequency finds: its icon and the unlock entry it leads to (-1 for none).
    /// </summary>
    [Serializable]
    public class SeekInfo
    {
        public int frequency;
        public Sprite sprite;
        public int unlockEntryId;
    }
}
