using System.Collections.Generic;
using UnityEngine;

// The quest journal UI; activeQuests are the quests it lists.
public class QuestManagerUI : MonoBehaviour
{
    public static QuestManagerUI instance;

    public List<QuestData> activeQuests = new List<QuestData>();

    public void Awake()
    {
        instance = this;
    }
}
