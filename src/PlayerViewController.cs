using UnityEngine;

/// <summary>
/// How the local view is laid out.
/// </summary>
public class PlayerViewController : MonoBehaviour
{
    public enum Mode
    {
        FIRST_PERSON,
        SIDE_BY_SIDE
    }

    public static PlayerViewController i;

    public static bool HasInstance => i != null;

    public Mode mode;

    public void Awake()
    {
        i = this;
    }
}
