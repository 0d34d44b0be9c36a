/*
 * Shows a HUD marker while its quest is active, unless a journal-tracked quest is active too, and
 * toggles the marker only when that answer changes.
 */
using UnityEngine;

public class QuestSignal : MonoBehaviour
{
    [SerializeField]
    public QuestData quest;

    [SerializeField]
    public GameObject hudMarker;

    [SerializeField]
    public QuestData journalTrackedQuest;

    public bool wasVisible = false;
    public bool shouldSetVisible {
        get {
            if (!quest.isCurrent) {
                return false;
            }

            if (journalTrackedQuest != null && journalTrackedQuest.isCurrent) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Comparing with wasVisible keeps SetActive from being called every frame.
    /// </summary>
    public void LateUpdate() {
        if (shouldSetVisible != wasVisible) {
            hudMarker.SetActive(shouldSetVisible);
            wasVisible = shouldSetVisible;
        }
    }
}
