using System;
using UnityEngine;

// A quest reward entry.
[Serializable]
public class Reward
{
    public string title;

    // There is no reward popup here: showing a reward writes it to the log.
    public void ShowReward()
    {
        Debug.Log("Quest reward: " + title);
    }
}
