/*
 * Two small helpers: a tracker that groups collected resources into timed streaks per resource,
 * and a component that switches between an active and an inactive canvas group.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class AcquiredResourceNotifications
{
    [SerializeField]
    public float streakDuration;
    public Dictionary<ResourceInfo, Streak> activeStreaks = new Dictionary<ResourceInfo, Streak>();
    public Dictionary<ResourceInfo, int> thisFrameStreaks = new Dictionary<ResourceInfo, int>();
    /// <summary>
    /// An existing streak grows and its timer restarts. Streak is a class, so changing it through
    /// the dictionary updates the stored object. Only a new streak adds the quantity to
    /// thisFrameStreaks.
    /// </summary>
    public void OnCollectResource(ResourceInfo info, int quantity) {
        if (activeStreaks.ContainsKey(info)) {
            var streak = activeStreaks[info];
            streak.quantity += quantity;
            streak.timeLastChanged = Time.unscaledTime;
        } else {
            activeStreaks.Add(info, new Streak {
                info = info,
                quantity = quantity,
                timeLastChanged = Time.unscaledTime
            });

            int futureQuantity;
            if (!thisFrameStreaks.TryGetValue(info, out futureQuantity)) {
                futureQuantity = 0;
            }
            thisFrameStreaks[info] = futureQuantity + quantity;
        }
    }

    /// <summary>
    /// Expired keys are gathered first because removing from a Dictionary while enumerating it
    /// throws. Example: with streakDuration 2 and a last change at 10.0, the streak is removed at
    /// an unscaled time of 12.0 or later.
    /// </summary>
    public void RefreshStreaks() {
        List<ResourceInfo> toRemove = new List<ResourceInfo>();

        foreach (var streak in activeStreaks) {
            if (Time.unscaledTime >= streak.Value.timeLastChanged + streakDuration) {
                toRemove.Add(streak.Key);
            }
        }

        foreach (var key in toRemove) {
            activeStreaks.Remove(key);
        }
    }

    public class Streak
    {
        public ResourceInfo info;
        public int quantity;
        public float timeLastChanged;
    }
}

public class ActiveStatus : MonoBehaviour
{
    [SerializeField]
    public CanvasGroup activeCG;
    [SerializeField]
    public CanvasGroup inactiveCG;

    /// <summary>
    /// inactiveCG is optional and is skipped when null, but activeCG must be set. Both the
    /// GameObject and the alpha are switched for each group.
    /// </summary>
    public void SetActive(bool isActive) {
        if (inactiveCG != null) {
            inactiveCG.gameObject.SetActive(!isActive);
        }
        activeCG.gameObject.SetActive(isActive);
        if (inactiveCG != null) {
            inactiveCG.alpha = isActive ? 0 : 1;
        }
        activeCG.alpha = isActive ? 1 : 0;
    }
}
