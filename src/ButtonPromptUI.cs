using UnityEngine;

// A button prompt shown on screen (key and label).
public class ButtonPromptUI : MonoBehaviour
{
    // The key or button shown, and whether the label flashes for attention.
    public string key;
    public bool isTitleFlash;
}
