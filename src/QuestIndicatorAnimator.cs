using UnityEngine;

// A HUD indicator that plays a quest's visual.
public class QuestIndicatorAnimator : MonoBehaviour
{
    public QuestData quest;
    public QuestTag.QuestVisual visual;
}
