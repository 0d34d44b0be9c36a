using UnityEngine;

/// <summary>
/// Holds the mouse-and-keyboard button prompts for the inventory.
/// </summary>
public class MKBInventoryButtonPrompts : MonoBehaviour
{
}
