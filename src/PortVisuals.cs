using UnityEngine;

// The visuals of one machine port.
public class PortVisuals : MonoBehaviour
{
}
