using UnityEngine;
using UnityEngine.Events;

// Something in the world that happens when triggered (for example by a quest).
public class Interaction : MonoBehaviour
{
    public UnityEvent onTriggered = new UnityEvent();

    public void TriggerInteraction()
    {
        onTriggered.Invoke();
    }
}
