using System.Collections.Generic;
using UnityEngine;

// The local player's play-time unlocks.
public class PlayerController : MonoBehaviour
{
    public class UnlockHandler
    {
        public Dictionary<Unlocks, int> fragmentPercents = new Dictionary<Unlocks, int>();

        public HashSet<Unlocks> unlocked = new HashSet<Unlocks>();

        // Progress towards an unlock, in percent; -1 when it is unlocked at once.
        public void SetPercentCompleteForFragment(Unlocks unlock, int percent)
        {
            fragmentPercents[unlock] = percent;
        }

        public void PlayerUnlock(Unlocks unlock)
        {
            unlocked.Add(unlock);
        }
    }

    public static PlayerController main { get; private set; }

    public UnlockHandler unlockHandler = new UnlockHandler();

    public void Awake()
    {
        main = this;
    }
}
