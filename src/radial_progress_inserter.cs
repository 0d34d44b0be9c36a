using UnityEngine;

// The inserter's radial progress widget: how much of the current give and take is still under way.
public class radial_progress_inserter : MonoBehaviour
{
    public static radial_progress_inserter instance;

    public int take_progress;
    public int give_progress;

    public void Awake()
    {
        instance = this;
    }
}
