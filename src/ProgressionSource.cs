using UnityEngine;

// A scene object a quest's world conditions are placed at, and when its goal was first triggered.
public class ProgressionSource : MonoBehaviour
{
    public float timeOfInitialGoalTrigger;
}
