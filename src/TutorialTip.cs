/*
 * Fades a set of UI canvas groups in and out, staggered one after another. Visibility depends on a
 * trigger zone, an active quest and a blocking quest, each check switched on separately, and the
 * GameObject is removed when a chosen quest completes. Start records each group's starting alpha
 * and positions. LateUpdate compares the wanted visibility with isVisible and, on a change,
 * restarts the animation clock through SetAnimState; UpdateUI then moves each group along its own
 * time window.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public class TutorialTip : MonoBehaviour
{
    [Header("Triggers")]
    [SerializeField] public bool useTriggerZone;
    [SerializeField][ShowIf("useTriggerZone")] public PlayerTriggerZone triggerZone;

    [Space(10)]
    [SerializeField] public bool useQuestActive;
    [SerializeField][ShowIf("useQuestActive")] public QuestData quest;

    [Space(10)]
    [SerializeField] public bool useBlockingQuest;
    [SerializeField][ShowIf("useBlockingQuest")] public QuestData blockingQuest;

    [Space(10)]
    [SerializeField] public bool destroyOnQuestCompletion;
    [SerializeField][ShowIf("destroyOnQuestCompletion")] public QuestData destroyQuest;

    [Header("Animation")]
    [SerializeField] public List<CanvasGroup> groups;
    [SerializeField] public Vector3 fadeAnimOffset = new Vector3(0.0f, 10.0f, 0.0f);
    [SerializeField] public float fadeAnimDuration = 1.0f;
    [SerializeField] public float fadeAnimStaggerTime = 0.25f;

    public bool isVisible = false;
    public float startTime = -1.0f;
    public float animStartTime;

    public List<Vector3> originalPositions;
    public List<Vector3> offsetPositions;
    public List<float> currentProgresses;
    public List<float> startProgresses;

    /// <summary>
    /// Every enabled check must pass. A missing trigger zone or quest hides the tip, while a
    /// missing blocking quest does not block it.
    /// </summary>
    public bool shouldSetVisible {
        get {
            if (useTriggerZone) {
                if (triggerZone == null) {
                    return false;
                }

                if (!triggerZone.playerInZone) {
                    return false;
                }
            }

            if (useQuestActive) {
                if (quest == null) {
                    return false;
                }

                if (!quest.isCurrent) {
                    return false;
                }
            }

            if (useBlockingQuest) {
                if (blockingQuest == null) {
                    return true;
                }

                if (blockingQuest.isCompleted) {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// offsetPositions are fixed here from the world position at Start, so moving a group later
    /// does not change them.
    /// </summary>
    public void Start() {
        startTime = Time.unscaledTime;

        offsetPositions = new List<Vector3>();
        originalPositions = new List<Vector3>();
        currentProgresses = new List<float>();
        startProgresses = new List<float>();

        foreach (var group in groups) {
            startProgresses.Add(group.alpha);
            currentProgresses.Add(group.alpha);
            offsetPositions.Add(group.transform.position + fadeAnimOffset);
            originalPositions.Add(group.transform.position);
        }
    }

    public void LateUpdate() {
        // Nothing happens during the first second after Start, measured in unscaled time.
        if (Time.unscaledTime < startTime + 1.0f) {
            return;
        }

        if (destroyOnQuestCompletion && destroyQuest.isCompleted) {
            Destroy(this.gameObject);
        } else if (shouldSetVisible != isVisible) {
            SetAnimState(shouldSetVisible);
        }

        UpdateUI();
    }

    public void SetAnimState(bool visible) {
        isVisible = visible;
        animStartTime = Time.unscaledTime;

        StopAllCoroutines();
    }

    /// <summary>
    /// Each group fades in or out fadeAnimStaggerTime after the previous one, counted from the last
    /// change of visibility. Example: with a stagger of 0.25 and a duration of 1, group 2 has
    /// startTime 0.5 and endTime 1.5.
    /// </summary>
    public void UpdateUI() {
        for (int i = 0; i < groups.Count; ++i) {
            // This local startTime is the group's offset within the animation, not the field set
            // in Start.
            var startTime = fadeAnimStaggerTime * i;
            var endTime = startTime + fadeAnimDuration;

            // 1 (hidden) at startTime down to 0 (shown) at endTime.
            var t = (endTime - (Time.unscaledTime - animStartTime)) / fadeAnimDuration;
            SetGroupValue(isVisible ? t : 1 - t, i);
        }
    }

    /// <summary>
    /// Applies the value stored by the previous call and then stores progress, so what is shown
    /// trails by one call. Progress 0 gives alpha 1 at the original position, and progress 1 gives
    /// the group's alpha from Start at the offset position. For example, with a starting alpha of
    /// 0, progress 0.25 gives alpha 0.75.
    /// </summary>
    public void SetGroupValue(float progress, int index) {
        groups[index].alpha = Mathf.Lerp(1.0f, startProgresses[index], currentProgresses[index]);
        groups[index].transform.position = Vector3.Lerp(originalPositions[index], offsetPositions[index], currentProgresses[index]);
        currentProgresses[index] = progress;
    }

    /// <summary>
    /// Sets the same progress value on all groups, with no stagger.
    /// </summary>
    public void SetGroupValues(float progress) {
        for (int i = 0; i < groups.Count; ++i) {
            SetGroupValue(progress, i);
        }
    }
}
