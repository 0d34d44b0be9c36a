using UnityEngine;

// A hologram preview shown while a machine is placed.
public class HologramPreview : MonoBehaviour
{
}
