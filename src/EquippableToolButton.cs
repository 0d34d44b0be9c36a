using UnityEngine;

// A tool button on the toolbar UI.
public class EquippableToolButton : MonoBehaviour
{
    // Makes sure a UI object is shown before it is used (for example as a highlight target).
    public static Transform ActivateObject(Transform target)
    {
        target.gameObject.SetActive(true);
        return target;
    }
}
