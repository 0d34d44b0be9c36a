using UnityEngine;

// The belt prefab: its shape visuals live on child objects.
public class ConveyorVisuals : MonoBehaviour
{
}
