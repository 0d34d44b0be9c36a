using UnityEngine;

// The research pedestal in the world, where a research pick is made.
public class ResearchPedestal : MonoBehaviour
{
    // Whether the player has used a pedestal, from the quest system's record.
    public static int GetInteracts()
    {
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        return questSystem != null && questSystem.HasInteractedWithResearchPedestal() ? 1 : 0;
    }
}
