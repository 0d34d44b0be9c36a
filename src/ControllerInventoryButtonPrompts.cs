using UnityEngine;

/// <summary>
/// Holds the controller button prompts for the inventory. Only references are kept here.
/// </summary>
public class ControllerInventoryButtonPrompts : MonoBehaviour
{
    [Header("Button Prompts")]
    [SerializeField] ButtonPromptUI takeAllPrompt;
    [SerializeField] ButtonPromptUI transferAllPrompt;
    [SerializeField] ButtonPromptUI transferHalfPrompt;
    [SerializeField] ButtonPromptUI transferOnePrompt;
    [SerializeField] ButtonPromptUI exitMenuPrompt;

    // Shown while a whole resource type is in hand.
    public GameObject handIconMask;
}
