using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Quest HUD assets: the indicator prefab and the UI elements a quest highlight can point at.
public class QuestIconDatabase : MonoBehaviour
{
    public static QuestIconDatabase instance;

    public QuestIndicatorAnimator _indicatorPrefab;
    public List<Component> _highlightList = new List<Component>();

    public void Awake()
    {
        instance = this;
    }

    // Waits for the UI to lay out after a new highlight target was chosen.
    public IEnumerator _RepositionForFocus()
    {
        yield return null;
    }
}
